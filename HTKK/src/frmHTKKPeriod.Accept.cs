/*
 * Validates the period dialog when the user accepts it. If every check passes, the chosen
 * declaration is opened. Early checks read the controls directly. GetPeriodInfo then copies the
 * form into the shared WinSettings.TTPeriodInfo, and later checks read that object, so they depend
 * on it having run first. The handler builds the data-file names that the duplicate-period checks
 * and WinFnProcess.OpenToKhai need, and it also writes a few entries back into TTPeriodInfo and
 * WinSettings.DicSheet along the way. Each failed rule shows a numbered frmMessage and returns,
 * leaving the dialog open. The order of the blocks therefore decides which message appears when
 * several rules fail.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Control;

using TAX.HTKK.Business;
namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        
        /// <summary>
        /// Accept button handler. Rules are chosen by the form's menuID, by WinSettings.MenuID or
        /// by TTPeriodInfo.menuID, depending on the block. Only a pass through every block reaches
        /// the OpenToKhai call at the end. Values set on TTPeriodInfo before a failed check stay
        /// set, so the next click starts from a partly updated object. Each block that fills dicVar
        /// therefore removes its key first.
        /// </summary>
        private void btnDongY_Click(object sender, EventArgs e)
        {
            try
            {
                // Focus moves to the button before anything is read. This makes the control that
                // was being edited lose focus and raise its own leave and validation events before
                // its text is used below.
                this.btnDongY.Focus();

                // Menu "95" is refused outright with message 0651, ahead of every other rule.
                // Focus goes back to the button, so the user stays on the dialog.
                if (menuID == "95")
                {
                    frmMessage v_frmMsg = new frmMessage("0651", "3", "", "Thông báo");
                    v_frmMsg.ShowDialog();
                    this.btnDongY.Focus();
                    return;
                }
                if (menuID == "P2")
                {
                    // Fixed lower bound for menu "P2". It is compared with the first day of the
                    // entered month, not with a whole-month range.
                    DateTime _datetime = new DateTime(2025, 6, 30);
                    // Compare returns a positive value when the fixed date is later than the
                    // entered month's first day. For example, month 6 of 2025 gives 01/06/2025,
                    // which is before 30/06/2025, so message 0653 is shown. Month 7 gives
                    // 01/07/2025 and passes. The first accepted month is therefore July 2025.
                    if (DateTime.Compare(_datetime, new DateTime(ConvertHelpers.ConvertToInt(mskYear.Text, 0), ConvertHelpers.ConvertToInt(mskMonth.Text, 0), 01)) > 0)
                    {
                        frmMessage v_frmMsg = new frmMessage("0653", "3", "3", "Thông báo");
                        v_frmMsg.ShowDialog();
                        mskMonth.Focus();
                        return;
                    }
                }
                // The supplementary option needs its own date. It must be filled, and it must not
                // lie after the current moment.
                if (this.OptBosung.Checked)
                {
                    // Removing the mask's slash separators and underscore placeholders leaves only
                    // what the user typed. An untouched date box therefore counts as empty and
                    // gets message 0071.
                    if (HTKKFormater.isNullString(this.mskNgayLapKHBS.Text.Replace("/", "").Replace("_", "")))
                    {
                        frmMessage v_frmMsg = new frmMessage("0071", "3", "", "Thông báo");
                        v_frmMsg.ShowDialog();
                        this.mskNgayLapKHBS.Focus();
                        return;
                    }
                    // The parsed date is compared with DateTime.Now, so only a date later than now
                    // is refused, with message 0224. Focus is returned to the same box so the user
                    // can correct it.
                    if (ConvertHelpers.ConvertToDateTime(this.mskNgayLapKHBS.Text, "dd/MM/yyyy") > DateTime.Now)
                    {
                        frmMessage v_frmMsg = new frmMessage("0224", "3", "", "Thông báo");
                        v_frmMsg.ShowDialog();
                        this.mskNgayLapKHBS.Focus();
                        return;
                    }
                }
                // For menu "B8" the notice date is optional. An empty box passes without a check.
                // A filled box must not be later than now, or message 0642 is shown.
                if (menuID == "B8") 
                {
                    if (HTKKFormater.isNullString(this.mskNgayTb.Text.Replace("/", "").Replace("_", "")))
                    {
                       
                    }
                    else
                    {
                        if (ConvertHelpers.ConvertToDateTime(this.mskNgayTb.Text, "dd/MM/yyyy") > DateTime.Now)
                        {
                            frmMessage v_frmMsg = new frmMessage("0642", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            this.mskNgayTb.Focus();
                            return;
                        }
                    }
                }
                // Both keys are cleared on every click. An unticked box then leaves no stale entry
                // from an earlier attempt, and the Add calls below never meet a key that is
                // already there.
                if (WinSettings.TTPeriodInfo.dicVar.ContainsKey("CoSoMoiThanhLap")) WinSettings.TTPeriodInfo.dicVar.Remove("CoSoMoiThanhLap");
                if (WinSettings.TTPeriodInfo.dicVar.ContainsKey("NgayThanhLap")) WinSettings.TTPeriodInfo.dicVar.Remove("NgayThanhLap");

                if (this.chk_CoSoThanhLap.Checked)
                {
                    // The flag is added before the date is checked. If the date check then fails,
                    // dicVar holds CoSoMoiThanhLap without NgayThanhLap until the next click
                    // clears both.
                    WinSettings.TTPeriodInfo.dicVar.Add("CoSoMoiThanhLap", "true");
                    if (HTKKFormater.isNullString(this.mskNgayPS.Text.Replace("/", "").Replace("_", "")))
                    {
                        frmMessage v_frmMsg = new frmMessage("0071", "3", "", "Thông báo");
                        v_frmMsg.ShowDialog();
                        this.mskNgayPS.Focus();
                        return;
                    }
                    if (ConvertHelpers.ConvertToDateTime(this.mskNgayPS.Text, "dd/MM/yyyy") > DateTime.Now)
                    {
                        frmMessage v_frmMsg = new frmMessage("0223", "3", "", "Thông báo");
                        v_frmMsg.ShowDialog();
                        this.mskNgayPS.Focus();
                        return;
                    }
                    // The date is stored as the box's raw dd/MM/yyyy text, not as a parsed
                    // DateTime. It is written only after both date checks pass.
                    WinSettings.TTPeriodInfo.dicVar.Add("NgayThanhLap", this.mskNgayPS.Text);
                }
                // The global WinSettings.KieuKy of "0" skips ValidateBaseControl. Any other value
                // requires it to return true. The same switch gates CheckPeriod further down.
                if (!WinSettings.KieuKy.Equals("0"))
                {
                    if (!this.ValidateBaseControl())
                        return;
                }
                // From here on, checks read TTPeriodInfo fields such as Nam, Thang, Ngay, kyKKhai,
                // LoaiToKhai and maCQTQuanLy. Those fields are only current after this call.
                GetPeriodInfo(WinSettings.TTPeriodInfo);//Lay du lieu ra form Chung
                // IndexOf is not -1 when WinSettings.MenuID occurs inside "N7~", so "N7" enters
                // the block. For that menu the supplementary date, count and declaration type come
                // from the second set of controls. They overwrite what GetPeriodInfo put in
                // TTPeriodInfo.
                if (!"N7~".IndexOf(WinSettings.MenuID).Equals(-1))
                {
                    WinSettings.TTPeriodInfo.NgayLapKHBS = this.mskNgayLapKHBS1.Text.Trim();
                    WinSettings.TTPeriodInfo.SoLan = this.txtLan1.Text.Trim();
                    // Combo index 0 maps to "C" and index 1 to "T". Any other index, including -1
                    // when nothing is selected, gives an empty string.
                    WinSettings.TTPeriodInfo.LoaiToKhai = (this.cboLoaiToKhai.SelectedIndex == 0) ? "C" : (this.cboLoaiToKhai.SelectedIndex == 1) ? "T" : "";
                    // Every type other than "C" goes through the date checks, including "T" and
                    // the empty string, but only while the second date box is visible.
                    if (!WinSettings.TTPeriodInfo.LoaiToKhai.Equals("C") && this.mskNgayLapKHBS1.Visible)
                    {
                        if (HTKKFormater.isNullString(this.mskNgayLapKHBS1.Text.Replace("/", "").Replace("_", "")))
                        {
                            frmMessage v_frmMsg = new frmMessage("0071", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            this.mskNgayLapKHBS1.Focus();
                            return;
                        }
                        if (ConvertHelpers.ConvertToDateTime(this.mskNgayLapKHBS1.Text, "dd/MM/yyyy") > DateTime.Now)
                        {
                            frmMessage v_frmMsg = new frmMessage("0224", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            this.mskNgayLapKHBS1.Focus();
                            return;
                        }
                    }
                    // The count box is required only while it is shown. An empty visible box gets
                    // message 0604.
                    if (this.txtLan1.Text.Trim().Length == 0 && this.txtLan1.Visible)
                    {
                        frmMessage v_frmMsg = new frmMessage("0604", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        this.txtLan.Focus();
                        return;
                    }
                    if (this.txtLan1.Text.Trim().Length > 0 && this.txtLan1.Visible)
                    {
                        // The count must be numeric and above zero. For example, "0" or "-1" give
                        // message 0605, while "2" passes. The second IsNumeric test keeps
                        // Convert.ToInt32 from running on text that is not a number.
                        if (!GeneralFunctions.IsNumeric(this.txtLan1.Text.Trim()) || (GeneralFunctions.IsNumeric(this.txtLan1.Text.Trim()) && Convert.ToInt32(this.txtLan1.Text.Trim()) <= 0))
                        {
                            frmMessage v_frmMsg = new frmMessage("0605", "3", "1", "Thông báo");
                            v_frmMsg.ShowDialog();
                            this.txtLan.Focus();
                            return;
                        }

                    }
                }

                // For menu "21" with supplementary type "B", the number of late days is derived
                // from the stored registration data file. The result is written into
                // TTPeriodInfo.SoNgayNopChamKHBS.
                if (menuID == "21" && WinSettings.TTPeriodInfo.LoaiToKhai == "B")
                {
                    // The pieces join into ../DataFiles/{mst}/03_TNDN_DK_{kyKKhai without
                    // slashes}_{VersionXML without dots}.xml. The path is relative to the
                    // process's current directory, unlike the HTKKConfig.DATAFILES paths used
                    // further down.
                    string[] fileNames = { @"../DataFiles/", WinSettings.HTKKHeaderInfo.mst, @"/03_TNDN_DK_", WinSettings.TTPeriodInfo.kyKKhai.Replace("/", ""), @"_", WinSettings.TTPeriodInfo.VersionXML.Replace(".", ""), ".xml" };
                    // Reads the value stored under P_53 in that XML file. The result decides which
                    // late-day rule applies.
                    string maCQT = GeneralFunctions.GetValueInXml(string.Concat(fileNames), "P_53");
                    int soNgayNopChamKHBS = 0;

                    if (maCQT == WinSettings.HTKKHeaderInfo.mst)
                    {
                        // When P_53 equals the tax code, the count is the number of days in the
                        // six months after kyKKhai. For example, 31/12/2021 plus six months gives
                        // 30/06/2022, which is 181 days later. AddMonths clamps to the last valid
                        // day of the month. kyKKhai must be in dd/MM/yyyy, or ParseExact throws.
                        WinSettings.TTPeriodInfo.SoNgayNopChamKHBS = soNgayNopChamKHBS = (int)(DateTime.ParseExact(WinSettings.TTPeriodInfo.kyKKhai, "dd/MM/yyyy", CultureInfo.CurrentCulture).AddMonths(6) - DateTime.ParseExact(WinSettings.TTPeriodInfo.kyKKhai, "dd/MM/yyyy", CultureInfo.CurrentCulture)).TotalDays;
                    }
                    else
                    {
                        // Any other P_53 value, including one that does not match because it is
                        // empty, gives a fixed count of 10 days.
                        WinSettings.TTPeriodInfo.SoNgayNopChamKHBS = soNgayNopChamKHBS = 10;
                    }
                }

                // Menu "03" first refreshes the financial-year start date from the header info. It
                // then limits each appendix row to a span of years. Column 0 of sheet 0 holds one
                // check box per appendix row.
                if (menuID == "03")
                {
                    // The key is removed before Add so that repeated clicks keep exactly one
                    // entry, always holding the header's current value.
                    if (WinSettings.TTPeriodInfo.dicVar.ContainsKey("NGAY_BAT_DAU_NAM_TAI_CHINH")) WinSettings.TTPeriodInfo.dicVar.Remove("NGAY_BAT_DAU_NAM_TAI_CHINH");
                    WinSettings.TTPeriodInfo.dicVar.Add("NGAY_BAT_DAU_NAM_TAI_CHINH", WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh);

                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2017)
                    {
                        // Rows 15 to 18 are refused for years before 2017 (message 0482). The
                        // (bool) casts unbox the cell values directly. With the block at 181,
                        // these rows are allowed only from 2017 to 2019.
                        if ((bool)axfpsPhuLuc.Sheets[0].Cells[18, 0].Value || (bool)axfpsPhuLuc.Sheets[0].Cells[15, 0].Value || (bool)axfpsPhuLuc.Sheets[0].Cells[16, 0].Value || (bool)axfpsPhuLuc.Sheets[0].Cells[17, 0].Value)
                        {
                            #region Lỗi thông báo chỉ được sử dụng cho kỳ tính thuế sau năm 2016
                            frmMessage v_frmMsg = new frmMessage("0482", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                            #endregion

                        }
                    }
                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2019)
                    {
                        // The same rows 15 to 18 are refused after 2019 (message 0515). For
                        // example, year 2020 with row 16 ticked fails here.
                        if ((bool)axfpsPhuLuc.Sheets[0].Cells[18, 0].Value || (bool)axfpsPhuLuc.Sheets[0].Cells[15, 0].Value || (bool)axfpsPhuLuc.Sheets[0].Cells[16, 0].Value || (bool)axfpsPhuLuc.Sheets[0].Cells[17, 0].Value)
                        {
                            #region Lỗi thông báo chỉ được sử dụng cho kỳ tính thuế đến hết năm 2019
                            frmMessage v_frmMsg = new frmMessage("0515", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                            #endregion

                        }
                    }
                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2019)
                    {
                        // Rows 19 to 22 are refused before 2019 (message 0506). For example, year
                        // 2018 with row 20 ticked fails.
                        if ((bool)axfpsPhuLuc.Sheets[0].Cells[19, 0].Value || (bool)axfpsPhuLuc.Sheets[0].Cells[20, 0].Value || (bool)axfpsPhuLuc.Sheets[0].Cells[21, 0].Value || (bool)axfpsPhuLuc.Sheets[0].Cells[22, 0].Value)
                        {
                            #region Lỗi thông báo chỉ được sử dụng cho kỳ tính thuế sau năm 2018
                            frmMessage v_frmMsg = new frmMessage("0506", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                            #endregion

                        }
                    }
                    // The negated test means 2017 or later. Row 11 is therefore allowed only
                    // before 2017, and message 0483 is shown otherwise.
                    if (!(ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2017))
                    {
                        if ((bool)axfpsPhuLuc.Sheets[0].Cells[11, 0].Value)
                        {
                            frmMessage v_frmMsg = new frmMessage("0483", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                    // Any year other than 2020 refuses row 23 (message 0503), so that row is
                    // usable only for 2020.
                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2020 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2020)
                    {
                        if ((bool)axfpsPhuLuc.Sheets[0].Cells[23, 0].Value)
                        {
                            frmMessage v_frmMsg = new frmMessage("0503", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }

                    // Row 24 is refused before 2019 (message 0528). An empty year box converts to
                    // 0 and so falls into every "before" branch.
                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2019)
                    {
                        if ((bool)axfpsPhuLuc.Sheets[0].Cells[24, 0].Value)
                        {
                            frmMessage v_frmMsg = new frmMessage("0528", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                }

                // The settlement-case check runs only when a MaQuyetToan is set.
                // CheckTruongHopQuyetToan decides and shows its own messages.
                if (!string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaQuyetToan))
                {
                    if (!CheckTruongHopQuyetToan())
                        return;
                }
                // For menus "71" and "D4", the chkThuHo box is refused for years before 2021, with
                // message 0516.
                if (menuID == "71" || menuID == "D4")
                {
                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021 && chkThuHo.Checked)
                    {
                        frmMessage v_frmMsg = new frmMessage("0516", "3", "", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                    }
                }
                // For menu "02", from 2021 on the project code box must be filled (message 0517).
                // Before 2021 it must stay empty (message 0518). An empty year converts to 0 and
                // takes the "before 2021" path.
                if (menuID == "02")
                {
                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) >= 2021 && txtMaHSDNHT_DADT.Text.Trim().Equals(""))
                    {
                        frmMessage v_frmMsg = new frmMessage("0517", "3", "", "Thông báo");
                        v_frmMsg.ShowDialog();
                        txtMaHSDNHT_DADT.Focus();
                        return;
                    }
                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021 && !txtMaHSDNHT_DADT.Text.Trim().Equals(""))
                    {
                        frmMessage v_frmMsg = new frmMessage("0518", "3", "", "Thông báo");
                        v_frmMsg.ShowDialog();
                        txtMaHSDNHT_DADT.Focus();
                        return;
                    }
                }
                // Menu "D2" always needs a project code chosen in the combo. Without one, message
                // 0597 is shown.
                if (menuID == "D2")
                {
                    if (cbMaHSDNHT_DADT.Text.Trim().Equals(""))
                    {
                        frmMessage v_frmMsg = new frmMessage("0597", "3", "", "Thông báo");
                        v_frmMsg.ShowDialog();
                        cbMaHSDNHT_DADT.Focus();
                        return;
                    }
                }
                // For "D2" and "99", a chosen project code must belong to the same managing
                // authority as the period. getMaCQTQuanLyDADT looks it up, and the result is
                // compared with TTPeriodInfo.maCQTQuanLy.
                if (menuID == "D2" || menuID == "99")
                {
                    if (!cbMaHSDNHT_DADT.Text.Trim().Equals(""))
                    {
                        if (!getMaCQTQuanLyDADT(cbMaHSDNHT_DADT.Text).Equals(WinSettings.TTPeriodInfo.maCQTQuanLy))
                        {
                            frmMessage v_frmMsg = new frmMessage("0635", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            cbMaHSDNHT_DADT.Focus();
                            return;
                        }
                    }
                }
                // For menus "73" and "55", row 0 is usable only in 2020 (message 0503) and row 1
                // only in 2021 (message 0541). Within 2021, menu "55" also refuses row 1 when the
                // yearly box ckNam is ticked (message 0542).
                if (menuID == "73" || menuID == "55")
                {
                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2020 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2020)
                    {
                        if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                        {
                            frmMessage v_frmMsg = new frmMessage("0503", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2021)
                    {
                        if ((bool)axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                        {
                            frmMessage v_frmMsg = new frmMessage("0541", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                    else
                    {
                        // This branch runs only for year 2021. For example, menu "55", year 2021,
                        // ckNam ticked and row 1 ticked give message 0542. Menu "73" has no
                        // further rule here.
                        if (menuID == "55" && ckNam.Checked)
                        {
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                frmMessage v_frmMsg = new frmMessage("0542", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                    }
                }
                // For menu "T5", row 0 is allowed only in 2021. Within 2021 it also needs the
                // yearly box ckNam ticked, or message 0616 is shown.
                if (menuID == "T5")
                {
                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2021)
                    {
                        if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                        {
                            frmMessage v_frmMsg = new frmMessage("0541", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                    else
                    {
                        if (!ckNam.Checked)
                        {
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                            {
                                frmMessage v_frmMsg = new frmMessage("0616", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                    }
                }
                // mskTuThang holds MM/yyyy. Prefixing "01/" turns it into a full dd/MM/yyyy date
                // on the first of that month. For example, "12/2021" becomes 01/12/2021, whose
                // year is before 2022, so message 0577 is shown.
                if (menuID == "H6")
                {
                    if (!string.IsNullOrEmpty(mskTuThang.Text))
                    {
                        DateTime ngayTuThang = DateTime.ParseExact("01/" + mskTuThang.Text, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                        if (ngayTuThang.Year < 2022)
                        {
                            frmMessage v_frmMsg = new frmMessage("0577", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            mskTuThang.Focus();
                            return;
                        }
                    }
                }
                // For menu "28", row 1 is limited by period kind. The first ticked box in the
                // else-if chain decides: ckNam, then chkTKQuy, then chkTkhaiThang, then
                // chkTKLanPS. Under ckNam, row 1 is always refused (message 0543).
                if (menuID == "28")
                {
                    if (ckNam.Checked)
                    {
                        if ((bool)axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                        {
                            frmMessage v_frmMsg = new frmMessage("0543", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                    else if (chkTKQuy.Checked)
                    {
                        // For quarterly periods, row 1 is allowed only in 2021 and only from
                        // quarter 3.
                        if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2021)
                        {
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                frmMessage v_frmMsg = new frmMessage("0544", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                        else
                        {
                            // For example, quarter 2 of 2021 gives 2 < 3 and message 0544, while
                            // quarter 3 passes. An empty quarter combo converts to 0 and is
                            // refused as well.
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[1, 0].Value && ConvertHelpers.ConvertToInt(cbbQuy.Text, 0) < 3)
                            {
                                frmMessage v_frmMsg = new frmMessage("0544", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                    }
                    else if (chkTkhaiThang.Checked)
                    {
                        if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2021)
                        {
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                frmMessage v_frmMsg = new frmMessage("0545", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                        else
                        {
                            // For monthly periods in 2021, row 1 needs month 7 or later. For
                            // example, month 6 gives message 0545.
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[1, 0].Value && ConvertHelpers.ConvertToInt(mskMonth.Text, 0) < 7)
                            {
                                frmMessage v_frmMsg = new frmMessage("0545", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                    }
                    else if (chkTKLanPS.Checked)
                    {
                        if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2021)
                        {
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                frmMessage v_frmMsg = new frmMessage("0546", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                        else
                        {
                            // For per-occurrence periods in 2021, the occurrence date must fall
                            // within 1 July to 31 December 2021, both days included.
                            DateTime ngayBatDau = new DateTime(2021, 7, 1);
                            DateTime ngayKetThuc = new DateTime(2021, 12, 31);
                            // The occurrence date is built from the day, month and year boxes. For
                            // example, 15/06/2021 is before 01/07/2021, so a ticked row 1 gives
                            // message 0546.
                            DateTime ngayPhatSinh = new DateTime(ConvertHelpers.ConvertToInt(mskYear.Text, 0), ConvertHelpers.ConvertToInt(mskMonth.Text, 0), ConvertHelpers.ConvertToInt(mskDay.Text, 0));
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[1, 0].Value && (ngayPhatSinh < ngayBatDau || ngayPhatSinh > ngayKetThuc))
                            {
                                frmMessage v_frmMsg = new frmMessage("0546", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                    }
                }
                // For menu "71", chkThuHo takes precedence: with it ticked, row 0 is refused
                // outright (message 0552). Without it, row 0 is limited to late 2021 by period
                // kind, with no rule for yearly periods.
                if (menuID == "71")
                {
                    if (chkThuHo.Checked)
                    {
                        if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                        {
                            frmMessage v_frmMsg = new frmMessage("0552", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                    else
                    {
                        if (chkTKQuy.Checked)
                        {
                            if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2021)
                            {
                                if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                                {
                                    frmMessage v_frmMsg = new frmMessage("0549", "3", "", "Thông báo");
                                    v_frmMsg.ShowDialog();
                                    return;
                                }
                            }
                            else
                            {
                                // Quarterly periods in 2021 need quarter 4. For example, quarter 3
                                // gives 3 < 4 and message 0549.
                                if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value && ConvertHelpers.ConvertToInt(cbbQuy.Text, 0) < 4)
                                {
                                    frmMessage v_frmMsg = new frmMessage("0549", "3", "", "Thông báo");
                                    v_frmMsg.ShowDialog();
                                    return;
                                }
                            }
                        }
                        else if (chkTkhaiThang.Checked)
                        {
                            if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2021)
                            {
                                if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                                {
                                    frmMessage v_frmMsg = new frmMessage("0550", "3", "", "Thông báo");
                                    v_frmMsg.ShowDialog();
                                    return;
                                }
                            }
                            else
                            {
                                // Monthly periods in 2021 need month 11 or later. For example,
                                // month 10 gives message 0550, while month 11 passes.
                                if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value && ConvertHelpers.ConvertToInt(mskMonth.Text, 0) < 11)
                                {
                                    frmMessage v_frmMsg = new frmMessage("0550", "3", "", "Thông báo");
                                    v_frmMsg.ShowDialog();
                                    return;
                                }
                            }
                        }
                        else if (chkTKLanPS.Checked)
                        {
                            if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2021)
                            {
                                if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                                {
                                    frmMessage v_frmMsg = new frmMessage("0551", "3", "", "Thông báo");
                                    v_frmMsg.ShowDialog();
                                    return;
                                }
                            }
                            else
                            {
                                // Per-occurrence dates must fall within 1 November to 31 December
                                // 2021. For example, 31/10/2021 gives message 0551.
                                DateTime ngayBatDau = new DateTime(2021, 11, 1);
                                DateTime ngayKetThuc = new DateTime(2021, 12, 31);
                                DateTime ngayPhatSinh = new DateTime(ConvertHelpers.ConvertToInt(mskYear.Text, 0), ConvertHelpers.ConvertToInt(mskMonth.Text, 0), ConvertHelpers.ConvertToInt(mskDay.Text, 0));
                                if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value && (ngayPhatSinh < ngayBatDau || ngayPhatSinh > ngayKetThuc))
                                {
                                    frmMessage v_frmMsg = new frmMessage("0551", "3", "", "Thông báo");
                                    v_frmMsg.ShowDialog();
                                    return;
                                }
                            }
                        }
                    }
                }
                // For menu "D4", row 0 is limited to 2022 by period kind. A quarterly period has
                // no lower quarter within 2022, and yearly periods have no rule here.
                if (menuID == "D4")
                {
                    if (chkTKQuy.Checked)
                    {
                        if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2022 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2022)
                        {
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                            {
                                frmMessage v_frmMsg = new frmMessage("0599", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                    }
                    else if (chkTkhaiThang.Checked)
                    {
                        if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2022 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2022)
                        {
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                            {
                                frmMessage v_frmMsg = new frmMessage("0600", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                        else
                        {
                            // Monthly periods in 2022 need month 2 or later. For example, month 1
                            // of 2022 gives message 0600.
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value && ConvertHelpers.ConvertToInt(mskMonth.Text, 0) < 2)
                            {
                                frmMessage v_frmMsg = new frmMessage("0600", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                    }
                    else if (chkTKLanPS.Checked)
                    {
                        if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2022 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2022)
                        {
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                            {
                                frmMessage v_frmMsg = new frmMessage("0601", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                        else
                        {
                            // Per-occurrence dates must fall within 1 February to 31 December
                            // 2022. For example, 20/01/2022 gives message 0601.
                            DateTime ngayBatDau = new DateTime(2022, 2, 1);
                            DateTime ngayKetThuc = new DateTime(2022, 12, 31);
                            DateTime ngayPhatSinh = new DateTime(ConvertHelpers.ConvertToInt(mskYear.Text, 0), ConvertHelpers.ConvertToInt(mskMonth.Text, 0), ConvertHelpers.ConvertToInt(mskDay.Text, 0));
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value && (ngayPhatSinh < ngayBatDau || ngayPhatSinh > ngayKetThuc))
                            {
                                frmMessage v_frmMsg = new frmMessage("0601", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                    }
                }
                // For menus "01" and "I5", row 5 is refused outright unless the selected industry
                // value is "07", "00" or "1701" (message 0553). For those three values, the same
                // late-2021 limits as menu "71" apply, for quarterly and monthly periods only.
                if (menuID == "01" || menuID == "I5")
                {
                    if (!"07".Equals(ConvertHelpers.ConvertToString(cboNganhKD.SelectedValue)) && !"00".Equals(ConvertHelpers.ConvertToString(cboNganhKD.SelectedValue)) && !"1701".Equals(ConvertHelpers.ConvertToString(cboNganhKD.SelectedValue)))
                    {
                        if ((bool)axfpsPhuLuc.Sheets[0].Cells[5, 0].Value)
                        {
                            frmMessage v_frmMsg = new frmMessage("0553", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                    else
                    {
                        if (chkTKQuy.Checked)
                        {
                            if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2021)
                            {
                                if ((bool)axfpsPhuLuc.Sheets[0].Cells[5, 0].Value)
                                {
                                    frmMessage v_frmMsg = new frmMessage("0549", "3", "", "Thông báo");
                                    v_frmMsg.ShowDialog();
                                    return;
                                }
                            }
                            else
                            {
                                // Here again quarter 4 of 2021 is the only quarter allowed. For
                                // example, quarter 2 gives message 0549.
                                if ((bool)axfpsPhuLuc.Sheets[0].Cells[5, 0].Value && ConvertHelpers.ConvertToInt(cbbQuy.Text, 0) < 4)
                                {
                                    frmMessage v_frmMsg = new frmMessage("0549", "3", "", "Thông báo");
                                    v_frmMsg.ShowDialog();
                                    return;
                                }
                            }
                        }
                        else if (chkTkhaiThang.Checked)
                        {
                            if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2021)
                            {
                                if ((bool)axfpsPhuLuc.Sheets[0].Cells[5, 0].Value)
                                {
                                    frmMessage v_frmMsg = new frmMessage("0550", "3", "", "Thông báo");
                                    v_frmMsg.ShowDialog();
                                    return;
                                }
                            }
                            else
                            {
                                if ((bool)axfpsPhuLuc.Sheets[0].Cells[5, 0].Value && ConvertHelpers.ConvertToInt(mskMonth.Text, 0) < 11)
                                {
                                    frmMessage v_frmMsg = new frmMessage("0550", "3", "", "Thông báo");
                                    v_frmMsg.ShowDialog();
                                    return;
                                }
                            }
                        }
                    }
                }
                // For menu "D1", row 4 is refused outright unless the industry value is "00", "06"
                // or "05" (message 0614). For those values, row 4 is limited to 2022, and monthly
                // periods in 2022 need month 2 or later.
                if (menuID == "D1")
                {
                    if (!"00".Equals(ConvertHelpers.ConvertToString(cboNganhKD.SelectedValue)) && !"06".Equals(ConvertHelpers.ConvertToString(cboNganhKD.SelectedValue)) && !"05".Equals(ConvertHelpers.ConvertToString(cboNganhKD.SelectedValue)))
                    {
                        if ((bool)axfpsPhuLuc.Sheets[0].Cells[4, 0].Value)
                        {
                            frmMessage v_frmMsg = new frmMessage("0614", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                    else
                    {
                        if (chkTKQuy.Checked)
                        {
                            if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2022 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2022)
                            {
                                if ((bool)axfpsPhuLuc.Sheets[0].Cells[4, 0].Value)
                                {
                                    frmMessage v_frmMsg = new frmMessage("0599", "3", "", "Thông báo");
                                    v_frmMsg.ShowDialog();
                                    return;
                                }
                            }
                        }
                        else if (chkTkhaiThang.Checked)
                        {
                            if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2022 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2022)
                            {
                                if ((bool)axfpsPhuLuc.Sheets[0].Cells[4, 0].Value)
                                {
                                    frmMessage v_frmMsg = new frmMessage("0600", "3", "", "Thông báo");
                                    v_frmMsg.ShowDialog();
                                    return;
                                }
                            }
                            else
                            {
                                if ((bool)axfpsPhuLuc.Sheets[0].Cells[4, 0].Value && ConvertHelpers.ConvertToInt(mskMonth.Text, 0) < 2)
                                {
                                    frmMessage v_frmMsg = new frmMessage("0600", "3", "", "Thông báo");
                                    v_frmMsg.ShowDialog();
                                    return;
                                }
                            }
                        }
                    }
                }
                // For menu "38", row 0 is allowed only from quarter 3 of 2021, whichever
                // period-kind box is ticked. For example, quarter 1 of 2021 gives message 0544.
                if (menuID == "38")
                {
                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2021)
                    {
                        if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                        {
                            frmMessage v_frmMsg = new frmMessage("0544", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                    else
                    {
                        if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value && ConvertHelpers.ConvertToInt(cbbQuy.Text, 0) < 3)
                        {
                            frmMessage v_frmMsg = new frmMessage("0544", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                }
                // For menu "31", row 1 follows the same quarterly and monthly limits as menu "28".
                // Yearly and per-occurrence periods have no rule here.
                if (menuID == "31")
                {
                    if (chkTKQuy.Checked)
                    {
                        if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2021)
                        {
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                frmMessage v_frmMsg = new frmMessage("0544", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                        else
                        {
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[1, 0].Value && ConvertHelpers.ConvertToInt(cbbQuy.Text, 0) < 3)
                            {
                                frmMessage v_frmMsg = new frmMessage("0544", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                    }
                    else if (chkTkhaiThang.Checked)
                    {
                        if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2021)
                        {
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                frmMessage v_frmMsg = new frmMessage("0545", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                        else
                        {
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[1, 0].Value && ConvertHelpers.ConvertToInt(mskMonth.Text, 0) < 7)
                            {
                                frmMessage v_frmMsg = new frmMessage("0545", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                    }
                }
                // For menu "30", yearly periods allow row 1 only in 2021 (message 0548). Quarterly
                // periods use the from and to date boxes instead of the year.
                if (menuID == "30")
                {
                    if (ckNam.Checked)
                    {
                        if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2021)
                        {
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                frmMessage v_frmMsg = new frmMessage("0548", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                    }
                    else if (chkTKQuy.Checked)
                    {
                        DateTime tuNgay = ConvertHelpers.ConvertToDateTime(mskTuNgay.Text, "dd/MM/yyyy");
                        DateTime denNgay = ConvertHelpers.ConvertToDateTime(mskDenNgay.Text, "dd/MM/yyyy");
                        DateTime ngayBatDau = new DateTime(2021, 7, 1);
                        DateTime ngayKetThuc = new DateTime(2021, 12, 31);
                        // Only a range lying wholly outside 1 July to 31 December 2021 is refused,
                        // so any overlap passes. For example, 01/04/2021 to 30/06/2021 ends before
                        // 01/07, so a ticked row 1 gives message 0547. A range of 01/07/2021 to
                        // 30/09/2021 passes.
                        if (denNgay < ngayBatDau || tuNgay > ngayKetThuc)
                        {
                            if ((bool)axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)
                            {
                                frmMessage v_frmMsg = new frmMessage("0547", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                    }
                }
                // For menu "29", row 0 is allowed only in 2021, and message 0548 is shown
                // otherwise.
                if (menuID == "29")
                {
                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021 || ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 2021)
                    {
                        if ((bool)axfpsPhuLuc.Sheets[0].Cells[0, 0].Value)
                        {
                            frmMessage v_frmMsg = new frmMessage("0548", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                }
                // Gated by the global WinSettings.KieuKy, the same switch as ValidateBaseControl.
                // It is not gated by TTPeriodInfo.KieuKy, which the later duplicate checks use.
                if (!WinSettings.KieuKy.Equals("0"))
                {
                    if (!CheckPeriod(WinSettings.TTPeriodInfo))
                        return;
                }
                // For these menus, the official option is refused (message 0529) when
                // isToKhaiLanDau returns true. A supplementary one is refused (message 0530) when
                // its period date is earlier than the date getDateTKLanDau returns.
                if (menuID == "G4" || menuID == "N5" || menuID == "H5" || menuID == "O7" || menuID == "P5")
                {
                    if (isToKhaiLanDau(WinSettings.TTPeriodInfo) && OptChinhthuc.Checked)
                    {
                        frmMessage v_frmMsg = new frmMessage("0529", "3", "", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                    }
                    if (OptBosung.Checked)
                    {
                        DateTime dt = getDateTKLanDau();
                        // The period date comes from the Nam, Thang and Ngay fields that
                        // GetPeriodInfo filled, each converted with a fallback of 0.
                        DateTime currDt = new DateTime(ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0), ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0), ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Ngay, 0));
                        if (currDt < dt)
                        {
                            frmMessage v_frmMsg = new frmMessage("0530", "3", "", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                }
                if (menuID == "M1")
                {
                    // Today's month and day are combined with the period year. The result must be
                    // before 1 February of that year, or message 0633 is shown. For example, a
                    // period year of 2022 and today being 15 January gives 15/01/2022, which
                    // passes. If today is 29 February and the period year is not a leap year, this
                    // constructor throws.
                    DateTime currDt = new DateTime(ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0), ConvertHelpers.ConvertToInt(DateTime.Now.Month, 0), ConvertHelpers.ConvertToInt(DateTime.Now.Day, 0));
                    DateTime ngayMin = new DateTime(ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0), ConvertHelpers.ConvertToInt(2, 0), ConvertHelpers.ConvertToInt(1, 0));
                    if (!(DateTime.Compare(currDt, ngayMin) < 0))
                    {
                        frmMessage v_frmMsg = new frmMessage("0633", "3", "", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                    }
                    // A period year earlier than the current year is refused with message 0638.
                    // Together with the date rule above, this accepts only the current year or a
                    // later one, and only while today is before 1 February of the period year.
                    if (ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0) < DateTime.Now.Year)
                    {
                        frmMessage v_frmMsg = new frmMessage("0638", "3", "", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                    }
                }
                // Wrapping menuID in tildes makes it match only a whole token of the list. "O6" is
                // added separately, so menus "O1" to "O6" all get the date rule.
                if ("~O1~O2~O3~O4~O5~".IndexOf("~" + menuID + "~") >= 0 || "O6".Equals(menuID))
                {
                    string ngayKhai = WinSettings.TTPeriodInfo.Ngay + "/" + WinSettings.TTPeriodInfo.Thang + "/" + WinSettings.TTPeriodInfo.Nam;
                    // The period date is built from Ngay, Thang and Nam joined with slashes.
                    // Compare below 0 refuses dates before 31/10/2022, so 31/10/2022 itself
                    // passes.
                    DateTime ngayDateKkhai = DateTime.ParseExact(ngayKhai, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                    DateTime ngayDKhai = DateTime.ParseExact("31/10/2022", "dd/MM/yyyy", CultureInfo.CurrentCulture);
                    if (DateTime.Compare(ngayDateKkhai, ngayDKhai) < 0)
                    {
                        //kỳ tính thuế từ ngày 31/10/2022 trở về trước. Bạn cần cập nhật phiên bản mới nhất để sử dụng tờ khai này.
                        frmMessage v_frmMsg = new frmMessage("0637", "3", "", "Thông báo");
                        v_frmMsg.ShowDialog();
                        this.mskDay.Focus();
                        return;
                    }
                }

                #region 5.2.1	Mã số thuế: chỉ nhập dạng số nguyên dương không âm và không bắt đầu bằng số 0, không được để trắng.
                // The same tilde-token test, but without "O6". That menu does not need the tax
                // code checks.
                if (!("~O1~O2~O3~O4~O5~".IndexOf("~" + menuID + "~") < 0))
                {
                    if (HTKKFormater.isNullString(this.txtMst.Text))
                    {
                        frmMessage v_frmMsg = new frmMessage("0051", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        this.txtMst.Focus();
                        return;
                    }
                    if (!ValidateBase.CheckMaSoThue(this.txtMst.Text))
                    {
                        frmMessage v_frmMsg = new frmMessage("0047", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        this.txtMst.Focus();
                        return;
                    }
                }
                #endregion

                // Menus "P6" and "P1" only require the tax code box to be filled. They show
                // message 0017, the same number the catch block uses.
                if (menuID == "P6" || menuID == "P1")
                {
                    if (HTKKFormater.isNullString(this.txtMst.Text))
                    {
                        frmMessage v_frmMsg = new frmMessage("0017", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        this.txtMst.Focus();
                        return;
                    }
                }


                // event_Leave receives the spread and the lists of check boxes, masked boxes,
                // combos and radio buttons, tagged with this handler's name. The three assignments
                // below then fill strFileNameExtend, WinSettings.DicSheet and
                // fullNameDataFileToKhaiChinh. They stay set even if a later check returns.
                WinDoWorkEvent.event_Leave(this.axfpsPhuLuc, listCheckBox, listMaskedTextBox, listComboBox, listRadioButton, "btnDongY_Click");
                this.strFileNameExtend = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);
                WinSettings.DicSheet = WinFnProcess.GetPhuLucDaKeKhai(this.pnVT2_PhuLucKeKhai.Visible, this.strFileNameExtend);
                // The main data file name is resolved under HTKKConfig.DATAFILES\{mst}\ from the
                // period info, strDataFileToKhaiChinh and strVersionXML.
                this.fullNameDataFileToKhaiChinh = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, this.strDataFileToKhaiChinh, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", this.strVersionXML);
                bool kiemTraKhaiTrungKyQuy = false;
                // TTPeriodInfo.KieuKy "M" checks for an existing declaration that clashes with
                // this month, passing true to ExistTokhaiThangQuy (message 0126). "Q" passes false
                // (message 0125), except for the six listed menus.
                if (WinSettings.TTPeriodInfo.KieuKy.Equals("M"))
                {
                    kiemTraKhaiTrungKyQuy = ExistTokhaiThangQuy(this.strDataFileToKhaiChinh, true, WinSettings.TTPeriodInfo);
                    if (kiemTraKhaiTrungKyQuy)
                    {
                        frmMessage v_frmMsg = new frmMessage("0126", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                    }
                }
                else if (WinSettings.TTPeriodInfo.KieuKy.Equals("Q"))
                {
                    if (!menuID.Equals("10") && !menuID.Equals("67") && !menuID.Equals("42") && !menuID.Equals("A4") && !menuID.Equals("99") && !menuID.Equals("H6"))
                    {
                        kiemTraKhaiTrungKyQuy = ExistTokhaiThangQuy(this.strDataFileToKhaiChinh, false, WinSettings.TTPeriodInfo);
                        if (kiemTraKhaiTrungKyQuy)
                        {
                            frmMessage v_frmMsg = new frmMessage("0125", "3", "1", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                }
                if (menuID == "99")
                {
                    // For menu "99", an industry value that is set and is not "0039" requires the
                    // managing authority to equal _maCQTNoiNop, or message 0649 is shown. A null
                    // SelectedValue skips the check.
                    if (cboNganhKD.SelectedValue != null && !cboNganhKD.SelectedValue.Equals("0039"))
                    {
                        if (WinSettings.TTPeriodInfo.maCQTQuanLy != _maCQTNoiNop)
                        {
                            frmMessage v_frmMsg = new frmMessage("0649", "3", "1", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }

                }
                #region Tờ kk 01/DNHT -1a dung cho tờ khai thu điện tử Tờ khai thuế nhà thầu dự án (từ 2021)
                if (menuID == "A4" || menuID == "99" || menuID == "H6")
                {
                    // For value "0039", the year part of mskDenThang decides. From 2021 a project
                    // code must be chosen (message 0517). The Split length test keeps index 1 from
                    // being read when no slash was typed.
                    if (cboNganhKD.SelectedValue != null && cboNganhKD.SelectedValue.Equals("0039"))
                    {

                        if (mskDenThang.Text.Split('/') != null && mskDenThang.Text.Split('/').Length > 1)
                        {
                            if (ConvertHelpers.ConvertToInt(mskDenThang.Text.Split('/')[1], 0) >= 2021 && cbMaHSDNHT_DADT.Text.Trim().Equals(""))
                            {
                                frmMessage v_frmMsg = new frmMessage("0517", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                cbMaHSDNHT_DADT.Focus();
                                return;
                            }
                        }
                    }
                    string v_strFolderPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                    // Every stored file with the matching prefix is listed from the tax code's
                    // data folder. Menu "H6" uses the "01A_DNHT_" prefix, and the others use
                    // "01_DNHT_".
                    string[] arrFiles = Directory.GetFiles(v_strFolderPath, WinSettings.MenuID != "H6" ? "01_DNHT_*.xml" : "01A_DNHT_*.xml");
                    // With chkTuQuyDenQuy ticked, the from and to boxes hold quarter/year in
                    // xx/yyyy form. thangTu and thangDen are quarter numbers here, which is why
                    // the block at 998 turns them into months.
                    if (chkTuQuyDenQuy.Checked)
                    {
                        string thangTu = mskTuThang.Text.Split('/')[0];
                        string namTu = mskTuThang.Text.Split('/')[1];
                        string thangDen = mskDenThang.Text.Split('/')[0];
                        string namDen = mskDenThang.Text.Split('/')[1];
                        for (int i = 0; i < arrFiles.Length; i++)
                        {
                            string file = arrFiles[i];
                            string startWith = "";
                            // Without a project code, quarterly files are found by the fixed
                            // quarterly prefix. With one, the prefix includes the code, as
                            // 01_DNHT_{code}_Q.
                            if (WinSettings.TTPeriodInfo.MaHSDuAnDT.Equals(""))
                            {
                                startWith = WinSettings.MenuID != "H6" ? "01_DNHT_Q" : "01A_DNHT_Q";
                            }
                            else
                            {
                                startWith = "01_DNHT_" + WinSettings.TTPeriodInfo.MaHSDuAnDT + "_Q";
                            }
                            if (file.Contains(startWith))
                            {
                                // Replacing the prefix with "_" cuts the name into
                                // underscore-separated segments. The code reads them from the end,
                                // so underscores earlier in the path do not matter. Segment
                                // Length-1 is the last one, holding the extension. Length-2 and
                                // Length-3 are each read as a two-digit period followed by a
                                // four-digit year.
                                file = file.Replace(startWith, "_");

                                string[] arrNameFile = file.Split('_');
                                // In this block, segment Length-3 is read as the "den" value and
                                // Length-2 as the "tu" value. For example, the tail
                                // _022021_012021_1.xml gives denQuy 02 / denNam 2021 and tuQuy 01
                                // / tuNam 2021.
                                string denQuy = arrNameFile[arrNameFile.Length - 3].Substring(0, 2);
                                string denNam = arrNameFile[arrNameFile.Length - 3].Substring(2, 4);
                                string tuQuy = arrNameFile[arrNameFile.Length - 2].Substring(0, 2);
                                string tuNam = arrNameFile[arrNameFile.Length - 2].Substring(2, 4);
                                // Year followed by period forms comparable numbers, such as 2021
                                // and 01 giving 202101. The file is passed over when the entered
                                // start equals its Length-3 value and the entered end equals its
                                // Length-2 value.
                                if (ConvertHelpers.ConvertToInt(namTu + thangTu, 0) != ConvertHelpers.ConvertToInt(denNam + denQuy, 0) || ConvertHelpers.ConvertToInt(namDen + thangDen, 0) != ConvertHelpers.ConvertToInt(tuNam + tuQuy, 0))
                                {
                                    // Otherwise it is refused when the entered start is at most
                                    // the Length-2 value and the entered end is at least the
                                    // Length-3 value. For example, entered 202101 to 202104
                                    // against the file above gives 202101 ≤ 202101 and 202104 ≥
                                    // 202102, so message 0466 is shown.
                                    if (ConvertHelpers.ConvertToInt(namTu + thangTu, 0) <= ConvertHelpers.ConvertToInt(tuNam + tuQuy, 0) && ConvertHelpers.ConvertToInt(namDen + thangDen, 0) >= ConvertHelpers.ConvertToInt(denNam + denQuy, 0))
                                    {
                                        frmMessage v_frmMsg = new frmMessage("0466", "3", "1", "Thông báo");
                                        v_frmMsg.ShowDialog();
                                        return;
                                    }
                                }
                            }

                            startWith = "";
                            if (WinSettings.TTPeriodInfo.MaHSDuAnDT.Equals(""))
                            {
                                startWith = WinSettings.MenuID != "H6" ? "01_DNHT_" : "01A_DNHT_";
                            }
                            else
                            {
                                startWith = "01_DNHT_" + WinSettings.TTPeriodInfo.MaHSDuAnDT + "_";
                            }
                            // The same loop checks monthly files: any name containing "Q" is
                            // skipped. file was reassigned by the quarterly test above, so a
                            // quarterly name has already lost its prefix before this test runs.
                            if (file.Contains(startWith) && !file.Contains("Q"))
                            {
                                file = file.Replace(startWith, "_");

                                string[] arrNameFile = file.Split('_');
                                string denThang = arrNameFile[arrNameFile.Length - 3].Substring(0, 2);
                                string denNam = arrNameFile[arrNameFile.Length - 3].Substring(2, 4);
                                string tuThang = arrNameFile[arrNameFile.Length - 2].Substring(0, 2);
                                string tuNam = arrNameFile[arrNameFile.Length - 2].Substring(2, 4);
                                // Entered quarters become months: the start is 3q-2 and the end is
                                // 3q, padded to two digits. For example, quarters 01/2021 to
                                // 02/2021 give 202101 to 202106. A monthly file from 202103 to
                                // 202104 lies inside that span, so message 0468 is shown.
                                if (ConvertHelpers.ConvertToInt(namTu + (ConvertHelpers.ConvertToInt(thangTu, 0) * 3 - 2).ToString().PadLeft(2, '0'), 0) <= ConvertHelpers.ConvertToInt(tuNam + tuThang, 0) && ConvertHelpers.ConvertToInt(namDen + (ConvertHelpers.ConvertToInt(thangDen, 0) * 3).ToString().PadLeft(2, '0'), 0) >= ConvertHelpers.ConvertToInt(denNam + denThang, 0))
                                {
                                    frmMessage v_frmMsg = new frmMessage("0468", "3", "1", "Thông báo");
                                    v_frmMsg.ShowDialog();
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without chkTuQuyDenQuy, the boxes hold month/year, so thangTu and
                        // thangDen are month numbers compared directly.
                        string thangTu = mskTuThang.Text.Split('/')[0];
                        string namTu = mskTuThang.Text.Split('/')[1];
                        string thangDen = mskDenThang.Text.Split('/')[0];
                        string namDen = mskDenThang.Text.Split('/')[1];
                        for (int i = 0; i < arrFiles.Length; i++)
                        {
                            string file = arrFiles[i];
                            string startWith = "";
                            if (WinSettings.TTPeriodInfo.MaHSDuAnDT.Equals(""))
                            {
                                startWith = WinSettings.MenuID != "H6" ? "01_DNHT_Q" : "01A_DNHT_Q";
                            }
                            else
                            {
                                startWith = "01_DNHT_" + WinSettings.TTPeriodInfo.MaHSDuAnDT + "_Q";
                            }
                            if (file.Contains(startWith))
                            {
                                file = file.Replace(startWith, "_");

                                string[] arrNameFile = file.Split('_');


                                string tuQuy = arrNameFile[arrNameFile.Length - 2].Substring(0, 2);
                                string tuNam = arrNameFile[arrNameFile.Length - 2].Substring(2, 4);
                                string denQuy = arrNameFile[arrNameFile.Length - 3].Substring(0, 2);
                                string denNam = arrNameFile[arrNameFile.Length - 3].Substring(2, 4);
                                // File quarters are turned into months, with 3q-2 for the first
                                // month and 3q for the last. The file is refused (message 0467)
                                // when the entered months cover that span. For example, entered
                                // 202103 to 202107 against quarter 02 of 2021 gives 202103 ≤
                                // 202104 and 202107 ≥ 202106.
                                if (ConvertHelpers.ConvertToInt(namTu + thangTu, 0) <= ConvertHelpers.ConvertToInt(tuNam + (ConvertHelpers.ConvertToInt(tuQuy, 0) * 3 - 2).ToString().PadLeft(2, '0'), 0) && ConvertHelpers.ConvertToInt(namDen + thangDen, 0) >= ConvertHelpers.ConvertToInt(denNam + (ConvertHelpers.ConvertToInt(tuQuy, 0) * 3).ToString().PadLeft(2, '0'), 0))
                                {
                                    frmMessage v_frmMsg = new frmMessage("0467", "3", "1", "Thông báo");
                                    v_frmMsg.ShowDialog();
                                    return;
                                }
                            }
                            startWith = "";
                            if (WinSettings.TTPeriodInfo.MaHSDuAnDT.Equals(""))
                            {
                                startWith = WinSettings.MenuID != "H6" ? "01_DNHT_" : "01A_DNHT_";
                            }
                            else
                            {
                                startWith = "01_DNHT_" + WinSettings.TTPeriodInfo.MaHSDuAnDT + "_";
                            }
                            if (file.Contains(startWith) && !file.Contains("Q"))
                            {
                                file = file.Replace(startWith, "_");

                                // For menu "H6", every "TT" in the name, path included, is removed
                                // before splitting. Only then are the segments read as MMyyyy.
                                if (menuID.Equals("H6"))
                                {
                                    file = file.Replace("TT", "");
                                }

                                string[] arrNameFile = file.Split('_');
                                // Unlike the quarter-range block, segment Length-3 is read here as
                                // the start and Length-2 as the end.
                                string tuQuy = arrNameFile[arrNameFile.Length - 3].Substring(0, 2);
                                string tuNam = arrNameFile[arrNameFile.Length - 3].Substring(2, 4);
                                string denQuy = arrNameFile[arrNameFile.Length - 2].Substring(0, 2);
                                string denNam = arrNameFile[arrNameFile.Length - 2].Substring(2, 4);
                                // A file whose range equals the entered one exactly is passed
                                // over. Any other overlap is refused. For example, entered 202103
                                // to 202105 against a file from 202101 to 202103 gives 202103 ≤
                                // 202103 and 202105 ≥ 202101, so message 0469 is shown.
                                if (ConvertHelpers.ConvertToInt(namTu + thangTu, 0) != ConvertHelpers.ConvertToInt(tuNam + tuQuy, 0) || ConvertHelpers.ConvertToInt(namDen + thangDen, 0) != ConvertHelpers.ConvertToInt(denNam + denQuy, 0))
                                {
                                    if (ConvertHelpers.ConvertToInt(namTu + thangTu, 0) <= ConvertHelpers.ConvertToInt(denNam + denQuy, 0) && ConvertHelpers.ConvertToInt(namDen + thangDen, 0) >= ConvertHelpers.ConvertToInt(tuNam + tuQuy, 0))
                                    {
                                        frmMessage v_frmMsg = new frmMessage("0469", "3", "1", "Thông báo");
                                        v_frmMsg.ShowDialog();
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                // For these menus the edition count is required (message 0604). It must be numeric
                // and above zero (message 0605).
                if (menuID == "L9" || menuID == "I1" || menuID == "I2" || menuID == "G3" || menuID == "P1" || menuID == "P6")
                {
                    if (String.IsNullOrEmpty(this.txtLanXuatBan.Text))
                    {
                        frmMessage v_frmMsg = new frmMessage("0604", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                    }
                    // && binds tighter than ||, so the test reads as filled-and-not-numeric, or
                    // filled-numeric-and-at-most-zero. For example, "abc" and "0" both give
                    // message 0605.
                    if (!String.IsNullOrEmpty(this.txtLanXuatBan.Text) && !GeneralFunctions.IsNumeric(this.txtLanXuatBan.Text) || (!String.IsNullOrEmpty(this.txtLanXuatBan.Text) && GeneralFunctions.IsNumeric(this.txtLanXuatBan.Text) && Convert.ToInt32(this.txtLanXuatBan.Text)<=0))
                    {
                        frmMessage v_frmMsg = new frmMessage("0605", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                    }
                }                

                // The industry combo is required only while both it and its panel are visible. The
                // settlement-case combo below follows the same pattern and uses the same message,
                // 0596.
                if (cboNganhKD.Visible && pnVT1_5DanhMucNghe.Visible)
                {
                    if (String.IsNullOrEmpty(this.cboNganhKD.Text))
                    {
                        frmMessage v_frmMsg = new frmMessage("0596", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        this.cboNganhKD.Focus();
                        return;
                    }
                }

                if (pnTruongHopQT.Visible && cboTruongHopQT.Visible)
                {
                    if (String.IsNullOrEmpty(this.cboTruongHopQT.Text))
                    {
                        frmMessage v_frmMsg = new frmMessage("0596", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        this.cboTruongHopQT.Focus();
                        return;
                    }
                }

                if (menuID == "G6")
                {
                    // For menu "G6", the managing authority must differ from the department-level
                    // authority code, or message 0571 is shown.
                    if (WinSettings.TTPeriodInfo.maCQTQuanLy == WinSettings.TTPeriodInfo.maCQTCapCuc)
                    {
                        #region Lỗi xử lý mã cục thuế
                        frmMessage v_frmMsg = new frmMessage("0571", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                        #endregion
                    }
                }

                if (menuID == "G5")
                {
                    // Convert.ToBoolean returns false for a null cell, so an unset row counts as
                    // unticked here. For menu "G5", rows 0 and 1 may not both be ticked, and at
                    // least one period-kind box must be ticked (message 0062).
                    if (Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[0, 0].Value) && Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[1, 0].Value))
                    {
                        frmMessage v_frmMsg = new frmMessage("0532", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                    }
                    if (ckNam.Checked == false && chkTkhaiThang.Checked == false && chkTKQuy.Checked == false && chkTKLanPS.Checked == false)
                    {
                        frmMessage v_frmMsg = new frmMessage("0062", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                    }
                }

                // When NopTheoTinhCQT is "3", every one of the eight location and authority fields
                // on TTPeriodInfo must be non-empty. A single empty one gives message 0652.
                if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "3")
                {
                    if (
                        string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaTinh) ||
                        string.IsNullOrEmpty(WinSettings.TTPeriodInfo.TenTinh) ||
                        string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaXa) ||
                        string.IsNullOrEmpty(WinSettings.TTPeriodInfo.TenXa) ||
                        string.IsNullOrEmpty(WinSettings.TTPeriodInfo.maCQTCapCuc) ||
                        string.IsNullOrEmpty(WinSettings.TTPeriodInfo.tenCQTCapCuc) ||
                        string.IsNullOrEmpty(WinSettings.TTPeriodInfo.maCQTQuanLy) ||
                        string.IsNullOrEmpty(WinSettings.TTPeriodInfo.tenCQTQuanLy)
                        )
                    {
                        frmMessage v_frmMsg = new frmMessage("0652", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                    }
                }

                // Menu "G7" combines the "G6" authority rule and the "G5" row rule. It also
                // refuses row 0 for monthly or quarterly periods (message 0570). Its required
                // period-kind boxes include chkTKKy in place of chkTKLanPS.
                if (menuID == "G7")
                {
                    if (WinSettings.TTPeriodInfo.maCQTQuanLy == WinSettings.TTPeriodInfo.maCQTCapCuc)
                    {
                        frmMessage v_frmMsg = new frmMessage("0571", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                    }
                    if (Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[0, 0].Value) && Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[1, 0].Value))
                    {
                        frmMessage v_frmMsg = new frmMessage("0532", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                    }
                    if (Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[0, 0].Value) && (WinSettings.TTPeriodInfo.KieuKy == "M" || WinSettings.TTPeriodInfo.KieuKy == "Q"))
                    {
                        frmMessage v_frmMsg = new frmMessage("0570", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                    }
                    if (ckNam.Checked == false && chkTKKy.Checked == false && chkTkhaiThang.Checked == false && chkTKQuy.Checked == false)
                    {
                        frmMessage v_frmMsg = new frmMessage("0062", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                    }
                }

                if (menuID == "T8")
                {
                    // For menu "T8", rows 0 to 2 are unticked on the spread itself whenever the
                    // period is not monthly. The change persists after a failed check and reaches
                    // OpenToKhai.
                    if (WinSettings.TTPeriodInfo.KieuKy != "M")
                    {
                        axfpsPhuLuc.Sheets[0].Cells[0, 0].Value = false;
                        axfpsPhuLuc.Sheets[0].Cells[1, 0].Value = false;
                        axfpsPhuLuc.Sheets[0].Cells[2, 0].Value = false;
                    }
                    // SelectedValue.ToString() is called on the combo's value, so the "T8" rules
                    // need an industry chosen. Row 1 needs value "03" (message 0572). Value "04"
                    // needs the managing authority to equal _maCQTNoiNop (message 0630). Row 2
                    // needs value "04" (message 0631).
                    if (cboNganhKD.SelectedValue.ToString() != "03")
                    {
                        if (Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[1, 0].Value))
                        {
                            frmMessage v_frmMsg = new frmMessage("0572", "3", "3", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                    if (cboNganhKD.SelectedValue.ToString() == "04")
                    {
                        if (WinSettings.TTPeriodInfo.maCQTQuanLy != _maCQTNoiNop)
                        {
                            frmMessage v_frmMsg = new frmMessage("0630", "3", "1", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                    if (cboNganhKD.SelectedValue.ToString() != "04")
                    {
                        if (Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[2, 0].Value))
                        {
                            frmMessage v_frmMsg = new frmMessage("0631", "3", "3", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                }

                if (menuID == "T6")
                {
                    // For menu "T6", an accounting value of "2" requires the managing authority to
                    // equal _maCQTNoiNop, or message 0584 is shown.
                    if (WinSettings.TTPeriodInfo.TieuMucHachToanVal == "2")
                    {
                        if (WinSettings.TTPeriodInfo.maCQTQuanLy != _maCQTNoiNop)
                        {
                            frmMessage v_frmMsg = new frmMessage("0584", "3", "1", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                }

                // For menu "D1", the accounting values "00", "01" and "05" each require the
                // managing authority to equal _maCQTNoiNop. Each has its own message: 0611, 0612
                // and 0608.
                if (menuID == "D1")
                {
                    if (WinSettings.TTPeriodInfo.TieuMucHachToanVal == "00")
                    {
                        if (WinSettings.TTPeriodInfo.maCQTQuanLy != _maCQTNoiNop)
                        {
                            frmMessage v_frmMsg = new frmMessage("0611", "3", "1", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                    else if (WinSettings.TTPeriodInfo.TieuMucHachToanVal == "01")
                    {
                        if (WinSettings.TTPeriodInfo.maCQTQuanLy != _maCQTNoiNop)
                        {
                            frmMessage v_frmMsg = new frmMessage("0612", "3", "1", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                    else if (WinSettings.TTPeriodInfo.TieuMucHachToanVal == "05")
                    {
                        if (WinSettings.TTPeriodInfo.maCQTQuanLy != _maCQTNoiNop)
                        {
                            frmMessage v_frmMsg = new frmMessage("0608", "3", "1", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                    else if (WinSettings.TTPeriodInfo.TieuMucHachToanVal == "02")
                    {
                        // Values "02" and "06" refuse a managing authority whose first three
                        // characters equal those of _maCQTNoiNop, or a MaTinh equal to those three
                        // characters. For example, codes 10101 and 10199 share "101", so message
                        // 0609 is shown. The length tests keep Substring from running on codes of
                        // three characters or fewer.
                        if ((WinSettings.TTPeriodInfo.maCQTQuanLy.Length > 3 && _maCQTNoiNop.Length > 3 && WinSettings.TTPeriodInfo.maCQTQuanLy.Substring(0, 3) == _maCQTNoiNop.Substring(0, 3)) || (WinSettings.TTPeriodInfo.maCQTQuanLy.Length > 3 && _maCQTNoiNop.Length > 3 && WinSettings.TTPeriodInfo.MaTinh == _maCQTNoiNop.Substring(0, 3)))
                        {
                            frmMessage v_frmMsg = new frmMessage("0609", "3", "1", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                    else if (WinSettings.TTPeriodInfo.TieuMucHachToanVal == "06")
                    {
                        if ((WinSettings.TTPeriodInfo.maCQTQuanLy.Length > 3 && _maCQTNoiNop.Length > 3 && WinSettings.TTPeriodInfo.maCQTQuanLy.Substring(0, 3) == _maCQTNoiNop.Substring(0, 3)) || (WinSettings.TTPeriodInfo.maCQTQuanLy.Length > 3 && _maCQTNoiNop.Length > 3 && WinSettings.TTPeriodInfo.MaTinh == _maCQTNoiNop.Substring(0, 3)))
                        {
                            frmMessage v_frmMsg = new frmMessage("0610", "3", "1", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                }

                // Yearly ("Y") official ("C") declarations are checked against stored periods.
                // Which check is used depends on TTPeriodInfo.menuID.
                if (WinSettings.TTPeriodInfo.LoaiToKhai.Equals("C") && WinSettings.TTPeriodInfo.KieuKy.Equals("Y"))
                {
                    if (WinSettings.TTPeriodInfo.menuID.Equals("93") || WinSettings.TTPeriodInfo.menuID.Equals("89") || WinSettings.TTPeriodInfo.menuID.Equals("44") || WinSettings.TTPeriodInfo.menuID.Equals("42"))
                    {
                        // Menus "93", "89", "44" and "42" keep one file per accounting value.
                        // Value "1" gives suffix DT, "2" gives KTN and "3" gives CD, so a base
                        // name X with value "2" is checked as X_KTN. Any other value leaves a
                        // trailing "_".
                        string hachToan = "";
                        if (WinSettings.TTPeriodInfo.TieuMucHachToanVal.Equals("1"))
                            hachToan = "DT";
                        else if (WinSettings.TTPeriodInfo.TieuMucHachToanVal.Equals("2"))
                            hachToan = "KTN";
                        else if (WinSettings.TTPeriodInfo.TieuMucHachToanVal.Equals("3"))
                            hachToan = "CD";


                        if (CheckKyKKTrung(this.strDataFileToKhaiChinh + "_" + hachToan, WinSettings.TTPeriodInfo))
                        {
                            frmMessage v_frmMsg = new frmMessage("0340", "3", "1", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                    else if (WinSettings.TTPeriodInfo.menuID.Equals("41") || WinSettings.TTPeriodInfo.menuID.Equals("37") || WinSettings.TTPeriodInfo.menuID.Equals("76"))
                    {

                    }
                    else
                    {
                        // Contains is a substring test on the comma-separated list, so a menuID is
                        // matched wherever it appears in the text. The first list is tried before
                        // the second, which uses CheckKyKKTrungNgay1. All other menus except "39"
                        // fall through to CheckKyKKTrung.
                        if ("03,78,58,53,54,A1,A3,H1,H3,A8,H8,A2,A5,A6,A7,B3,B4,C1,C2,C3,C4,C5".Contains(WinSettings.TTPeriodInfo.menuID))
                        {
                            if (CheckKyKKTrungNgay(this.strDataFileToKhaiChinh, WinSettings.TTPeriodInfo))
                            {
                                frmMessage v_frmMsg = new frmMessage("0344", "3", "1", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                        else if ("N8,C6,C7,T5,H4".Contains(WinSettings.TTPeriodInfo.menuID))
                        {
                            if (CheckKyKKTrungNgay1(this.strDataFileToKhaiChinh, WinSettings.TTPeriodInfo))
                            {
                                frmMessage v_frmMsg = new frmMessage("0344", "3", "1", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                        else if (CheckKyKKTrung(this.strDataFileToKhaiChinh, WinSettings.TTPeriodInfo) && !WinSettings.TTPeriodInfo.menuID.Equals("39"))
                        {
                            frmMessage v_frmMsg = new frmMessage("0340", "3", "1", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                }
                else if (WinSettings.TTPeriodInfo.LoaiToKhai.Equals("B") && WinSettings.TTPeriodInfo.KieuKy.Equals("Y"))
                {
                    if (WinSettings.TTPeriodInfo.menuID.Equals("93") || WinSettings.TTPeriodInfo.menuID.Equals("89") || WinSettings.TTPeriodInfo.menuID.Equals("44") || WinSettings.TTPeriodInfo.menuID.Equals("42"))
                    {
                        string hachToan = "";
                        if (WinSettings.TTPeriodInfo.TieuMucHachToanVal.Equals("1"))
                            hachToan = "DT";
                        else if (WinSettings.TTPeriodInfo.TieuMucHachToanVal.Equals("2"))
                            hachToan = "KTN";
                        else if (WinSettings.TTPeriodInfo.TieuMucHachToanVal.Equals("3"))
                            hachToan = "CD";
                        if (CheckKyKKTrung("bs" + WinSettings.TTPeriodInfo.SoLan + this.strDataFileToKhaiChinh + "_" + hachToan, WinSettings.TTPeriodInfo))
                        {
                            frmMessage v_frmMsg = new frmMessage("0340", "3", "1", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                    else if (WinSettings.TTPeriodInfo.menuID.Equals("41") || WinSettings.TTPeriodInfo.menuID.Equals("37") || WinSettings.TTPeriodInfo.menuID.Equals("76"))
                    {

                    }
                    else
                    {
                        // For "B", menus "03", "N8" and "C6" use CheckKyKKTrungNgay. Every other
                        // menu except the skipped ones and "39" uses CheckKyKKTrung.
                        if (WinSettings.TTPeriodInfo.menuID.Equals("03") || WinSettings.TTPeriodInfo.menuID.Equals("N8"))
                        {
                            if (CheckKyKKTrungNgay("bs" + WinSettings.TTPeriodInfo.SoLan + this.strDataFileToKhaiChinh, WinSettings.TTPeriodInfo))
                            {
                                frmMessage v_frmMsg = new frmMessage("0344", "3", "1", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                        else if (WinSettings.TTPeriodInfo.menuID.Equals("C6"))
                        {
                            if (CheckKyKKTrungNgay("bs" + WinSettings.TTPeriodInfo.SoLan + this.strDataFileToKhaiChinh, WinSettings.TTPeriodInfo))
                            {
                                frmMessage v_frmMsg = new frmMessage("0344", "3", "1", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                        else if (CheckKyKKTrung("bs" + WinSettings.TTPeriodInfo.SoLan + this.strDataFileToKhaiChinh, WinSettings.TTPeriodInfo) && !WinSettings.TTPeriodInfo.menuID.Equals("39"))
                        {
                            frmMessage v_frmMsg = new frmMessage("0340", "3", "1", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;
                        }
                    }
                }
                // checkCqtNoiNop applies to every menu and shows its own message when it returns
                // false.
                if (!checkCqtNoiNop())
                {
                    return;
                }
                // Supplementary declarations go through CheckPeriodKhbs with the main data file
                // name. The exceptions are menus found in the tilde list by a plain substring test
                // and the six menus listed next.
                if (WinSettings.TTPeriodInfo.LoaiToKhai.Equals("B") && "I5~K1~K6~K8~K9~M7~N1~N9~O8~O9~".IndexOf(WinSettings.MenuID) < 0)
                {
                    if (WinSettings.TTPeriodInfo.menuID.Equals("G4") || WinSettings.TTPeriodInfo.menuID.Equals("N5") || WinSettings.TTPeriodInfo.menuID.Equals("H5") || WinSettings.TTPeriodInfo.menuID.Equals("O7") || WinSettings.TTPeriodInfo.menuID.Equals("P5") || WinSettings.TTPeriodInfo.menuID.Equals("P7"))
                    {

                    }
                    else
                    {
                        if (!CheckPeriodKhbs(WinSettings.TTPeriodInfo, this.strDataFileToKhaiChinh))
                            return;
                    }

                }

                if (menuID == "D5")
                {
                    // For menu "D5", header info is read again for the tax code, with false as the
                    // second argument. Unless that header's department code is "82500", a period
                    // department code sharing its first three characters is refused (message
                    // 0624).
                    HTKKCMCTTinChungInfo v_objHTKKHeaderInfo = GeneralFunctions.GetHeaderInfo(WinSettings.HTKKHeaderInfo.mst, false);
                    if (v_objHTKKHeaderInfo.maCQTCapCuc != "82500")
                    {
                        if (!string.IsNullOrEmpty(WinSettings.TTPeriodInfo.maCQTCapCuc))
                        {
                            if (v_objHTKKHeaderInfo.maCQTCapCuc.Substring(0, 3) == WinSettings.TTPeriodInfo.maCQTCapCuc.Substring(0, 3))
                            {
                                frmMessage v_frmMsg = new frmMessage("0624", "3", "", "Thông báo");
                                v_frmMsg.ShowDialog();
                                return;
                            }
                        }
                    }
                }
                if (menuID == "D4")
                {
                    // For menu "D4", period kind "D" may not be combined with chkThuHo (message
                    // 0593). With chkThuHo, the managing authority must equal the maCQTNoiNop of
                    // freshly read header info (message 0594).
                    if (WinSettings.TTPeriodInfo.KieuKy == "D" && chkThuHo.Checked)
                    {
                        frmMessage v_frmMsg = new frmMessage("0593", "3", "", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                    }
                    HTKKCMCTTinChungInfo v_objHTKKHeaderInfo = GeneralFunctions.GetHeaderInfo(WinSettings.HTKKHeaderInfo.mst, true);
                    if (chkThuHo.Checked && WinSettings.TTPeriodInfo.maCQTQuanLy != v_objHTKKHeaderInfo.maCQTNoiNop)
                    {
                        frmMessage v_frmMsg = new frmMessage("0594", "3", "", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                    }
                }


                if (menuID == "G9")
                {
                    HTKKCMCTTinChungInfo v_objHTKKHeaderInfo = GeneralFunctions.GetHeaderInfo(WinSettings.HTKKHeaderInfo.mst, true);
                    // For menu "G9", ticking row 0 or row 1 requires the period's department code
                    // to equal the header's, or message 0613 is shown.
                    if ((Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[0, 0].Value) || Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[1, 0].Value)) && WinSettings.TTPeriodInfo.maCQTCapCuc != v_objHTKKHeaderInfo.maCQTCapCuc)
                    {
                        frmMessage v_frmMsg = new frmMessage("0613", "3", "1", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;
                    }
                }

                if (menuID == "T8")
                {
                    // The "T8" row 1 rule is repeated here. It reads the spread after the clearing
                    // done above.
                    if (cboNganhKD.SelectedValue.ToString() != "03" && Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[1, 0].Value))
                    {
                        frmMessage v_frmMsg = new frmMessage("0572", "3", "3", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;

                    }
                    if (WinSettings.TTPeriodInfo.KieuKy == "D" && (cboNganhKD.SelectedValue.ToString() == "03" || cboNganhKD.SelectedValue.ToString() == "02"))
                    {
                        if (Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[1, 0].Value))
                        {
                            frmMessage v_frmMsg = new frmMessage("0586", "3", "3", "Thông báo");
                            v_frmMsg.ShowDialog();
                            return;

                        }
                    }
                    // Industry value "03" needs the period's department code to match the freshly
                    // read header (message 0607). Value "02" has the same rule with message 0606.
                    HTKKCMCTTinChungInfo v_objHTKKHeaderInfo = GeneralFunctions.GetHeaderInfo(WinSettings.HTKKHeaderInfo.mst, true);
                    if (cboNganhKD.SelectedValue.ToString() == "03" && WinSettings.TTPeriodInfo.maCQTCapCuc != v_objHTKKHeaderInfo.maCQTCapCuc)
                    {
                        frmMessage v_frmMsg = new frmMessage("0607", "3", "3", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;

                    }
                    if (cboNganhKD.SelectedValue.ToString() == "02" && WinSettings.TTPeriodInfo.maCQTCapCuc != v_objHTKKHeaderInfo.maCQTCapCuc)
                    {
                        frmMessage v_frmMsg = new frmMessage("0606", "3", "3", "Thông báo");
                        v_frmMsg.ShowDialog();
                        return;

                    }
                    // The industry text is stored on TTPeriodInfo only after every "T8" check has
                    // passed.
                    WinSettings.TTPeriodInfo.NganhNgheKinhDoanh = cboNganhKD.Text.Trim();

                }

                // Reached only when every rule passed. The first appendix sheet, including any
                // rows "T8" unticked, is passed with the appendix panel's visibility and the
                // updated period info.
                WinFnProcess.OpenToKhai(this, this.axfpsPhuLuc.Sheets[0], this.pnVT2_PhuLucKeKhai.Visible, WinSettings.TTPeriodInfo);
            }
            catch (Exception ex)
            {
                // Every exception lands here: it is logged, the user is told the period is not
                // fully entered, and the dialog stays open. This covers DateTime constructors
                // given a 0 year, month or day from an empty box, failed ParseExact, unboxing an
                // empty spread cell, a missing data folder, and short file-name segments.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                frmMessage v_frmMsg = new frmMessage("0017", "3", "3", "Thông báo");
                v_frmMsg.ShowDialog();
            }
           
        }
          
    }
}

/*
 * Drives the period-selection part of the form: a checked box in pnVT1_1CheckBox picks the period
 * kind, and the code shows the matching input panels, fills default dates and years, and lays the
 * form out again. CheckedChanged is the main path: it resets the other boxes, calls
 * ResetpnVT1_2NgayThangQuyNam to show panels, fills default values, then decides whether the
 * appendix grid is shown and loaded. Resize stacks and centres the panels, then sizes the form and
 * the host panelPeriod from them. The two option handlers switch between the first filing and a
 * supplementary filing. All of them branch on the shared fields strKieuKy, menuID and
 * periodTypeValue, which must be set before these handlers run.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using FarPoint.Win.Spread.CellType;

using TAX.HTKK.Utilities;

using TAX.HTKK.Utilities.Core;




namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        /// <summary>
        /// Hides every period sub-panel, then shows only the ones for the first checked box in
        /// pnVT1_1CheckBox; strKieuKy and menuID adjust that set per form.
        /// </summary>
        private void ResetpnVT1_2NgayThangQuyNam()
        {
            // Batches the visibility changes on the main window; every path through the loop
            // reaches the EndControlUpdate call at the end.
            FormProcess.BeginControlUpdate(WinSettings.myHTKKSystems);
            // Starts from all five sub-panels hidden so that panels left visible by an earlier
            // choice do not linger.
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, false);
            // set panel 1.1
            foreach (CheckBox ck in pnVT1_1CheckBox.Controls)
            {
                // Only the first checked box counts: the break after the switch leaves the loop,
                // so a second checked box is never looked at.
                if (ck.Checked == true)
                {
                    // Each case turns on its own sub-panels; a box name matching no case still
                    // ends the loop, leaving everything hidden.
                    switch (ck.Name)
                    {
                        #region Check tran ngan sach
                        // chkTKhaiLanXB
                        case "chkTKhaiLanXB":
                            if (!pnVT1_2NgayThangQuyNam.Visible) pnVT1_2NgayThangQuyNam.Visible = true;
                            pnNgay.Visible = true;
                            pnThang.Visible = true;
                            pnNam.Visible = true;

                            // With strKieuKy "9" the range panel is always shown, and only the
                            // lan-xuat-ban panel depends on menuID: hidden for J8 and J7, shown
                            // otherwise.
                            if (strKieuKy == "9")
                            {
                                if (menuID == "J8" || menuID == "J7")
                                {
                                    if (!pnVT1_3TuNgayDenNgay.Visible) pnVT1_3TuNgayDenNgay.Visible = true;
                                    pnLanXuatBan.Visible = false;
                                }
                                else
                                {
                                    if (!pnVT1_3TuNgayDenNgay.Visible) pnVT1_3TuNgayDenNgay.Visible = true;
                                    pnLanXuatBan.Visible = true;
                                }
                            }
                            // For strKieuKy "35" the range panel's parts are all hidden again,
                            // even though the date panels above stay visible.
                            if (strKieuKy == "35")
                            {
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                            }
                            break;

                        // chkTkhaiThang        
                        case "chkTkhaiThang":
                            if (!pnVT1_2NgayThangQuyNam.Visible) pnVT1_2NgayThangQuyNam.Visible = true;
                            pnThang.Visible = true;
                            pnNam.Visible = true;

                            if (strKieuKy == "9" || strKieuKy == "35" || strKieuKy == "42")
                            {
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                            }
                            break;

                        // chkTKKy
                        case "chkTKKy":
                            if (!pnVT1_2NgayThangQuyNam.Visible) pnVT1_2NgayThangQuyNam.Visible = true;
                            pnKy.Visible = true;
                            pnNam.Visible = true;
                            // For strKieuKy "37" and "42", pnNam is hidden again and all date
                            // sub-panels are cleared, so only the second and third parts of the
                            // range panel stay visible.
                            if (strKieuKy == "37")
                            {
                                pnNam.Visible = false;
                                pnVT1_2NgayThangQuyNam.Visible = true;
                                ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, false);
                                pnVT1_3TuNgayDenNgay.Visible = true;
                                ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
                            }
                            // Same layout as "37", but the range text boxes are also emptied so no
                            // earlier range carries over into this selection.
                            if (strKieuKy == "42")
                            {
                                pnNam.Visible = false;
                                pnVT1_2NgayThangQuyNam.Visible = true;
                                ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, false);
                                pnVT1_3TuNgayDenNgay.Visible = true;
                                ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
                                mskTuNgay.Text = "";
                                mskDenNgay.Text = "";
                            }
                            break;

                        // chkTKQuy    
                        case "chkTKQuy":
                            if (!pnVT1_2NgayThangQuyNam.Visible) pnVT1_2NgayThangQuyNam.Visible = true;
                            pnQuy.Visible = true;
                            pnNam.Visible = true;

                            // For strKieuKy "16" the continuous-settlement panel is hidden, and
                            // the two panels below it are moved to sit one pixel under its top so
                            // they take its place.
                            if (strKieuKy == "16")
                            {
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                                pnQuyetToan_LienTuc.Visible = false;
                                // Order matters: pnRDLanDauBoXung is placed first, because
                                // pnNgayLap is positioned from its new Y.
                                pnRDLanDauBoXung.Location = new Point(pnRDLanDauBoXung.Location.X, pnQuyetToan_LienTuc.Location.Y + 1);
                                pnNgayLap.Location = new Point(pnNgayLap.Location.X, pnRDLanDauBoXung.Location.Y + 1);
                            }
                            if (strKieuKy == "35")
                            {
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                            }
                            if (strKieuKy == "42")
                            {
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
                            }
                            break;

                        // ckNam
                        case "ckNam":
                            if (!pnVT1_2NgayThangQuyNam.Visible) pnVT1_2NgayThangQuyNam.Visible = true;
                            pnNam.Visible = true;
                            if (strKieuKy == "35")
                            {
                                pnVT1_3TuNgayDenNgay.Visible = true;
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
                            }

                            // For "42" and "37" the range panel is hidden and only the last date
                            // sub-panel is shown; this runs after the "35" block, so it wins when
                            // both could apply.
                            if (strKieuKy == "42")
                            {
                                pnNam.Visible = true;
                                pnVT1_2NgayThangQuyNam.Visible = true;
                                ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
                                pnVT1_3TuNgayDenNgay.Visible = false;
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                            }
                            if (strKieuKy == "37")
                            {
                                pnNam.Visible = true;
                                pnVT1_2NgayThangQuyNam.Visible = true;
                                ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
                                pnVT1_3TuNgayDenNgay.Visible = false;
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                            }
                            break;

                        // chkTuThangDenThang
                        case "chkTuThangDenThang":
                            // This case works on the range panel instead; the date panel stays
                            // hidden unless strKieuKy is "16", in which case it is cleared again
                            // and the continuous-settlement panel is shown.
                            if (!pnVT1_3TuNgayDenNgay.Visible) pnVT1_3TuNgayDenNgay.Visible = true;
                            pnTuThang.Visible = true;
                            pnDenThang.Visible = true;
                            if (strKieuKy == "16")
                            {
                                ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, false);
                                pnQuyetToan_LienTuc.Visible = true;
                            }

                            break;
                        case "chkTKLanPS":
                            if (!pnVT1_2NgayThangQuyNam.Visible) pnVT1_2NgayThangQuyNam.Visible = true;
                            pnNgay.Visible = true;
                            pnThang.Visible = true;
                            pnNam.Visible = true;

                            if (strKieuKy == "35")
                            {
                                ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                            }
                            break;

                            #endregion

                    }
                    // Leaves the foreach after the first checked box, whatever its name.
                    break;

                }
            }
            // Closes the batch opened by BeginControlUpdate.
            FormProcess.EndControlUpdate(WinSettings.myHTKKSystems);
        }

        /// <summary>
        /// Shared handler for the period check boxes: it reacts only when a box becomes checked,
        /// then shows the panels and fills default period values. Any exception is logged and
        /// swallowed, so the form may be left partly updated.
        /// </summary>
        private void CheckedChanged(object sender, EventArgs e)
        {
            try
            {

                // A fresh unchecked CheckBox stands in when the sender is something else, so the
                // Checked test below returns at once instead of failing on null.
                CheckBox chk = new CheckBox();

                if (sender is CheckBox)
                    chk = (CheckBox)sender;

                // Unchecking a box does nothing here; the box that gets checked next drives the
                // update.
                if (!chk.Checked) return;
                // Must run before ResetpnVT1_2NgayThangQuyNam, because that method shows panels
                // for the first checked box it finds and so depends on the state this call leaves.
                ResetpnVT1_1CheckBox(chk.Name, chk.Checked, pnVT1_1CheckBox);
                int Vitri = 0;
                foreach (CheckBox ckb in pnVT1_1CheckBox.Controls)
                {
                    if (ckb.Visible == true)
                    {
                        Vitri = Vitri + 1;
                    }
                }
                #region Set All panel visible = false
                ResetpnVT1_2NgayThangQuyNam();
                // menuID "28" re-enables chkToChucKhaiThay and "G5" hides it; no other menu
                // changes it here.
                if (menuID == "28")
                {
                    chkToChucKhaiThay.Enabled = true;
                }
                if (menuID == "G5")
                {
                    chkToChucKhaiThay.Visible = false;
                }

                #endregion
                #region check

                // Quarter choice: for G5, L2 and G7 the range panel's last two parts are shown,
                // then a default quarter and year are worked out from today's month.
                if (chk.Name == "chkTKQuy" && chk.Checked)
                {
                    #region 216_TTDN_02-NXT: Quyết toán với cơ quan thuế
                    if (menuID == "G5")
                    {
                        pnVT1_3TuNgayDenNgay.Visible = true;
                        ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
                    }
                    #endregion

                    if (menuID == "L2")
                    {
                        pnVT1_3TuNgayDenNgay.Visible = true;
                        ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
                    }

                    #region 216_GTGT Quyết toán dự án 
                    if (menuID == "G7")
                    {
                        pnVT1_3TuNgayDenNgay.Visible = true;
                        ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
                    }
                    #endregion

                    // With periodTypeValue "12" the current quarter is chosen; otherwise the
                    // previous one. Index 0 is the first quarter, as the SelectedIndex + 1 passed
                    // to QuarterToFirstMonth below shows.
                    if (periodTypeValue.Equals("12"))
                    {
                        // Months 10 to 12 give index 3, 7 to 9 give 2, 4 to 6 give 1, and 1 to 3
                        // give 0; the year is always the current year. Example: August gives index
                        // 2 (the third quarter).
                        if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
                        {
                            cbbQuy.SelectedIndex = 3;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                        if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
                        {
                            cbbQuy.SelectedIndex = 2;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                        if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
                        {
                            cbbQuy.SelectedIndex = 1;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                        if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
                        {
                            cbbQuy.SelectedIndex = 0;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }

                    }
                    else
                    {
                        // Previous-quarter rule: each band maps one index lower. Example: August
                        // gives index 1, the second quarter, of the current year.
                        if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
                        {
                            cbbQuy.SelectedIndex = 2;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                        if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
                        {
                            cbbQuy.SelectedIndex = 1;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                        if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
                        {
                            cbbQuy.SelectedIndex = 0;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                        // January to March wraps to index 3 of the previous year. Example:
                        // February 2024 gives the fourth quarter and year 2023.
                        if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
                        {
                            cbbQuy.SelectedIndex = 3;
                            mskYear.Text = (DateTime.Now.Year - 1).ToString();
                        }
                    }

                    // With periodTypeValue "11" the range is filled as full dates from the first
                    // to the last day of the quarter; otherwise as MM/yyyy months.
                    if (periodTypeValue.Equals("11"))
                    {
                        // Reads the quarter number from the combo text; text that is not a number
                        // throws, and the catch at the end of the method logs it.
                        int quy = int.Parse(cbbQuy.Text);
                        var nam = int.Parse(mskYear.Text);
                        var ngayDauQuy = TAX.HTKK.Business.GeneralFunctions.GetNgayDauQuy(quy, nam, 1, 1);
                        var ngayCuoiQuy = TAX.HTKK.Business.GeneralFunctions.GetNgayCuoiQuy(quy, nam, 1, 1);

                        mskTuNgay.Text = ngayDauQuy.ToString("dd/MM/yyyy");
                        mskDenNgay.Text = ngayCuoiQuy.ToString("dd/MM/yyyy");

                    }
                    else
                    {
                        // Builds MM/yyyy from the quarter's first and last month. Example: index 1
                        // (second quarter) and year 2024 give "04/2024" and "06/2024".
                        mskTuThang.Text = TAX.HTKK.Business.GeneralFunctions.QuarterToFirstMonth(cbbQuy.SelectedIndex + 1).ToString().PadLeft(2, '0')
                            + "/" + mskYear.Text;
                        mskDenThang.Text = TAX.HTKK.Business.GeneralFunctions.QuarterToLastMonth(cbbQuy.SelectedIndex + 1).ToString().PadLeft(2, '0')
                            + "/" + mskYear.Text;
                    }

                    loadDMNN_01GTGT();
                }
                if (chk.Name == "chkTkhaiThang" && chk.Checked)
                {

                    // Default month is the month before defaultMonth; January wraps to December of
                    // the previous year. Example: 1/2024 gives "12" and "2024".
                    int month = defaultMonth;
                    int year = defaultYear;

                    if (month == 1)
                    {
                        month = 12;
                        year--;
                    }
                    else
                    {
                        month--;
                    }

                    mskMonth.Text = month.ToString().PadLeft(2, '0');
                    mskYear.Text = year.ToString();

                    if (menuID == "L2")
                    {
                        pnVT1_3TuNgayDenNgay.Visible = false;
                        ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                    }
                    #region CQT_01-QSL Kê khai quỹ tiền lương biến động trong năm dành cho doanh nghiệp
                    // Only strKieuKy "33" shows the appendix panel here; the else-if that follows
                    // on "20" fills a date range instead.
                    if (strKieuKy == "33")
                    {
                        if (chkTkhaiThang.Checked)
                        {
                            pnVT2_PhuLucKeKhai.Visible = true;
                        }
                    }
                    #endregion
                    else if (strKieuKy == "20")
                    {
                        // Range starts on the first of the chosen month, in dd/MM/yyyy.
                        mskTuNgay.Text = "01/" + month.ToString().PadLeft(2, '0') + "/" + year.ToString();
                        // Last day of the month = first of the next month minus one day. Example:
                        // month 2, year 2024 gives 01/03/2024 - 1 = 29/02/2024, so leap years come
                        // out right.
                        var ngay = (new DateTime(year, month, 1)).AddMonths(1);
                        ngay = ngay.AddDays(-1);
                        mskDenNgay.Text = ngay.ToString("dd/MM/yyyy");
                    }

                    loadDMNN_01GTGT();
                }
                if (chk.Name == "chkTKLanPS" && chk.Checked)
                {
                    // The per-occurrence box takes the default day, month and year as they are,
                    // without stepping back a month.
                    mskMonth.Text = defaultMonth.ToString().PadLeft(2, '0');
                    mskYear.Text = defaultYear.ToString().PadLeft(2, '0');
                    mskDay.Text = defaultDay.ToString().PadLeft(2, '0');

                    if (strKieuKy == "33")
                    {
                        if (chkTKLanPS.Checked)
                        {
                            pnVT2_PhuLucKeKhai.Visible = false;
                            // Hiding the appendix panel changes the form's height, so the layout
                            // is redone at once.
                            Resize();
                        }
                    }

                    if (menuID == "T5")
                    {
                        ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                        pnTruongHopQT.Visible = false;
                    }
                }
                if (chk.Name == "chkTKhaiLanXB" && chk.Checked)
                {
                    mskMonth.Text = defaultMonth.ToString().PadLeft(2, '0');
                    mskYear.Text = defaultYear.ToString().PadLeft(2, '0');
                    mskDay.Text = defaultDay.ToString().PadLeft(2, '0');

                }
                // Yearly choice: strKieuKy "35" and "42", and periodTypeValue "8", set the
                // previous calendar year with the range 01 to 12 of that year.
                if (chk.Name == "ckNam" && chk.Checked)
                {
                    if (strKieuKy == "35")
                    {
                        mskYear.Text = (DateTime.Now.Year - 1).ToString();
                        mskTuThang.Text = "01/" + mskYear.Text;
                        mskDenThang.Text = "12/" + mskYear.Text;
                    }
                    if (strKieuKy == "42")
                    {
                        mskYear.Text = (DateTime.Now.Year - 1).ToString();
                        mskTuThang.Text = "01/" + mskYear.Text;
                        mskDenThang.Text = "12/" + mskYear.Text;
                    }

                    // These periodTypeValue branches run after the strKieuKy blocks and can
                    // overwrite the year they set, for example "3" gives defaultYear - 1 and "12"
                    // gives defaultYear.
                    if (periodTypeValue.Equals("3"))
                    {
                        mskYear.Text = (defaultYear - 1).ToString();
                    }
                    else if (periodTypeValue.Equals("8"))
                    {
                        mskYear.Text = (DateTime.Now.Year - 1).ToString();
                        mskTuThang.Text = "01/" + mskYear.Text;
                        mskDenThang.Text = "12/" + mskYear.Text;                        
                    }
                    else if (periodTypeValue.Equals("12"))
                    {
                        mskYear.Text = defaultYear.ToString();

                    }

                    // Menu T5 always ends on defaultYear - 1 and shows the middle range sub-panels
                    // and pnTruongHopQT; this overrides any year set above.
                    if (menuID == "T5")
                    {
                        pnVT1_3TuNgayDenNgay.Visible = true;
                        ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
                        mskYear.Text = (defaultYear - 1).ToString();
                        pnTruongHopQT.Visible = true;
                    }

                }
                // Half-year choice: months 1 to 6 give index 0 and months 7 to 12 give index 1,
                // always with the current year.
                if (chk.Name == "chkTKKy" && chk.Checked)
                {
                    // For strKieuKy "7" the range end uses DateTime.DaysInMonth for month 6 or 12
                    // of the current year, put before "/06/" or "/12/".
                    if (strKieuKy == "7")
                    {
                        if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 6)
                        {
                            cbbKy.SelectedIndex = 1;
                            mskYear.Text = DateTime.Now.Year.ToString();
                            mskTuNgay.Text = "01/07" + mskYear.Text;
                            mskDenNgay.Text = DateTime.DaysInMonth(DateTime.Now.Year, 12).ToString() + "/12/" + mskYear.Text;
                        }
                        if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 0)
                        {
                            cbbKy.SelectedIndex = 0;
                            mskYear.Text = DateTime.Now.Year.ToString();
                            mskTuNgay.Text = "01/01" + mskYear.Text;
                            mskDenNgay.Text = DateTime.DaysInMonth(DateTime.Now.Year, 6).ToString() + "/06/" + mskYear.Text;
                        }
                    }
                    // For "42" only the index and year are set; the range text was already cleared
                    // in ResetpnVT1_2NgayThangQuyNam.
                    if (strKieuKy == "42")
                    {
                        if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 6)
                        {
                            cbbKy.SelectedIndex = 1;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                        if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 0)
                        {
                            cbbKy.SelectedIndex = 0;
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                    }
                }
                #region 552 - Bao cao chi tiet 6 thang
                // For A4, 99 and H6 the range boxes are emptied, and their labels and masks switch
                // between month form "00/0000" and quarter form "0/0000", depending on
                // chkTuThangDenThang.
                if (menuID == "A4" || menuID == "99" || menuID == "H6")
                {
                    mskTuThang.Text = "";
                    mskDenThang.Text = "";
                    if (chkTuThangDenThang.Checked)
                    {
                        lblTuThang.Text = "Từ tháng";
                        lblDenThang.Text = "Đến tháng";
                        mskTuThang.Mask = "00/0000";
                        mskDenThang.Mask = "00/0000";
                    }
                    else
                    {
                        lblTuThang.Text = "Từ quý";
                        lblDenThang.Text = "Đến quý";
                        mskTuThang.Mask = "0/0000";
                        mskDenThang.Mask = "0/0000";
                    }
                }
                #endregion
                // Runs after all panels and default values above are set, and before the appendix
                // checks below.
                SetDefaultView();

                #region Nheo de lay phu luc
                // For menus 79 and T8 the appendix panel is hidden for the per-occurrence box and
                // shown for any other box.
                if (menuID == "79" || menuID == "T8")
                {
                    if (chkTKLanPS.Checked)
                    {
                        pnVT2_PhuLucKeKhai.Visible = false;
                    }
                    else
                    {
                        pnVT2_PhuLucKeKhai.Visible = true;
                    }
                }

                #endregion Nheo de lay phu luc

                // The appendix grid is loaded only when some branch above left its panel visible.
                if (pnVT2_PhuLucKeKhai.Visible)
                {
                    LoadPhuLucSpread();
                }

                #region HSQT - 02DDK_BDSN / 130 - TB-TS TAN-QSD DAT

                // For menus 65 and 13, when both range boxes are visible, they are locked for the
                // half-year box and editable for any other.
                if (menuID == "65" || menuID == "13")
                {
                    //Bỏ kì
                    if (mskTuNgay.Visible && mskDenNgay.Visible)
                    {
                        if (chk.Name == "chkTKKy" && chk.Checked)
                        {
                            mskTuNgay.Enabled = false;
                            mskDenNgay.Enabled = false;
                        }
                        else
                        {
                            mskTuNgay.Enabled = true;
                            mskDenNgay.Enabled = true;
                        }
                    }
                }
                #endregion HSQT - 02DDK_BDSN

                #endregion


                // Then the first-filing option is set; its CheckedChanged handler updates the
                // appendix and the supplementary controls again.
                UpdatePeriodByVerSion();
                OptChinhthuc.Checked = true;

                #region HSQT - Dành cho 02/TT-DN, HSQT 130/TB/TS

                // ConvertToInt falls back to 0, so an empty or non-numeric year counts as before
                // 2021: the visible box is disabled and cleared.
                if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021)
                {
                    if (cbMaHSDNHT_DADT.Visible)
                    {
                        cbMaHSDNHT_DADT.Enabled = false;
                        cbMaHSDNHT_DADT.Text = string.Empty;
                    }
                }
                else
                {
                    if (cbMaHSDNHT_DADT.Visible)
                    {
                        cbMaHSDNHT_DADT.Enabled = true;
                    }
                }

                #endregion

                #region Get mã HSDNHT
                // Same year rule for the text-box version of the code; each control is touched
                // only when it is visible.
                if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021)
                {
                    if (txtMaHSDNHT_DADT.Visible)
                    {
                        txtMaHSDNHT_DADT.Enabled = false;
                        txtMaHSDNHT_DADT.Text = string.Empty;
                    }
                }
                else
                {
                    if (txtMaHSDNHT_DADT.Visible)
                    {
                        txtMaHSDNHT_DADT.Enabled = true;
                    }
                }
                #endregion Get mã HSDNHT

                #region 130 TB-TS ( HSQT )

                // Runs last so its own rules apply on top of everything this handler set.
                chkToChucCaNhanDoanhNghiepChuyenNhuong_CheckedChanged();

                #endregion
            }
            catch (Exception ex)
            {
                // Logs under the current method's name; the exception does not reach the caller.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }

        }

        private void Close_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Lays out the period panels top to bottom, centres the date panels, and then sizes the
        /// form and the host panelPeriod. The sum steps must come after the arrange calls, because
        /// they read the heights those calls leave.
        /// </summary>
        private void Resize()
        {
            // Batches the layout changes; EndControlUpdate is the last statement.
            FormProcess.BeginControlUpdate(WinSettings.myHTKKSystems);
            // With strKieuKy "9" the trade-list panel is arranged and set at pnVT1's top-left
            // first; otherwise it is arranged later and placed below pnVT1_4LanDauBoXung.
            if (strKieuKy == "9")
            {
                ArrangeVerticalPanel(pnVT1_5DanhMucNghe);
                pnVT1_5DanhMucNghe.Location = new Point(pnVT1.Location.X, pnVT1.Location.Y);
            }

            ArrangeHorizonPanel(pnPPhapNopThue);

            ArrangeHorizonPanel(pnVT1_1CheckBox);
            ArrangeHorizonPanel(pnVT1_2NgayThangQuyNam);
            ArrangeHorizonPanel(pnVT1_3TuNgayDenNgay);

            ArrangeVerticalPanel(pnVT1_2NgayThangQuyNam);

            if (strKieuKy != "9")
            {
                ArrangeVerticalPanel(pnVT1_5DanhMucNghe);
            }

            ArrangeVerticalPanel(pnVT1_4LanDauBoXung);
            if (menuID == "95")
                ArrangeVerticalPanel(pnRDLanDauBoXung);

            // Each Y below is one pixel past the top of the panel placed before it, so this order
            // of statements fixes the vertical order the panels get.
            pnPPhapNopThue.Location = new Point(pnVT1.Location.X + 7, pnVT1_5DanhMucNghe.Location.Y + 1);

            pnTinhCQT.Location = new Point(pnVT1.Location.X, pnPPhapNopThue.Location.Y + 1);

            pnMSTCaNhanToChuc.Location = new Point(pnVT1.Location.X, pnTinhCQT.Location.Y + 1);

            pnVT1_1CheckBox.Location = new Point(pnVT1.Location.X, pnMSTCaNhanToChuc.Location.Y + 1);

            #region 38 - 99 TB ĐKTT người nộp thuế/ H6 - NĐK tạm dừng (tạm ngừng)
            // For 99, H6 and Q4, pnLoaiKyHoan takes the same Y that pnMSTCaNhanToChuc gets from
            // pnTinhCQT.
            if (menuID == "99" || menuID == "H6")
            {
                pnLoaiKyHoan.Location = new Point(pnVT1.Location.X, pnTinhCQT.Location.Y + 1);
            }
            #endregion
            if (menuID == "Q4")
            {
                pnLoaiKyHoan.Location = new Point(pnVT1.Location.X, pnTinhCQT.Location.Y + 1);
            }
            // Centres the date panel in pnVT1 by integer division. Example: 600 and 400 give an X
            // offset of 100; 601 and 400 also give 100.
            int viTriX = (pnVT1.Width - pnVT1_2NgayThangQuyNam.Width) / 2;
            pnVT1_2NgayThangQuyNam.Location = new Point(pnVT1.Location.X + viTriX, pnVT1_1CheckBox.Location.Y + 1);

            int viTriX1 = (pnVT1.Width - pnVT1_3TuNgayDenNgay.Width) / 2;
            // The range panel is centred the same way, then shifted right by ctrPadR.
            pnVT1_3TuNgayDenNgay.Location = new Point(pnVT1.Location.X + viTriX1 + ctrPadR, pnVT1_2NgayThangQuyNam.Location.Y + 1);

            pnVT1_4LanDauBoXung.Location = new Point(pnVT1_4LanDauBoXung.Location.X, pnVT1_3TuNgayDenNgay.Location.Y + 1);

            if (strKieuKy != "9")
            {
                pnVT1_5DanhMucNghe.Location = new Point(pnVT1_5DanhMucNghe.Location.X, pnVT1_4LanDauBoXung.Location.Y + 1);
            }

            #region 02 - TT-DN HSQT
            if (menuID == "02" || menuID == "D2")
            {
                pnMaHSDNHT.Location = new Point(pnMaHSDNHT.Location.X, pnVT1_4LanDauBoXung.Location.Y - 1);
            }
            #endregion

            // Wrapping menuID in "~" makes this an exact-code test against the list, so O1 to O5
            // match, while a code that only partly overlaps one of them does not.
            if (!("~O1~O2~O3~O4~O5~".IndexOf("~" + menuID + "~") < 0))
            {
                pnMst.Location = new Point(pnVT1_2NgayThangQuyNam.Location.X - 30, pnVT1_2NgayThangQuyNam.Location.Y + 1);
                pnVT1_4LanDauBoXung.Location = new Point(pnMst.Location.X, pnMst.Location.Y + pnMst.Height + 1);
            }
            if (menuID == "P6" || menuID == "P1")
            {
                pnMst.Location = new Point(pnVT1_3TuNgayDenNgay.Location.X - 90, pnVT1_3TuNgayDenNgay.Location.Y + 1);
            }

            // Exact-code test for K2, K3, J7, E6, E7 and D7; pnLoaiTien goes beside the date panel
            // for J7, under the trade-list panel for E6, E7 and D7, and beside the range panel
            // otherwise.
            if (!("~K2~K3~J7~E6~E7~D7~".IndexOf("~" + menuID + "~") < 0))
            {
                if ("J7" == menuID)
                {
                    pnLoaiTien.Location = new Point(pnVT1_2NgayThangQuyNam.Location.X - 30, pnVT1_2NgayThangQuyNam.Location.Y + 1);
                }
                else if ("E6" == menuID || "E7" == menuID || "D7" == menuID)
                {
                    pnLoaiTien.Location = new Point(pnVT1_5DanhMucNghe.Location.X + 40, pnVT1_5DanhMucNghe.Location.Y + pnVT1_5DanhMucNghe.Height + 1);
                }
                else
                {
                    pnLoaiTien.Location = new Point(pnVT1_3TuNgayDenNgay.Location.X - 30, pnVT1_3TuNgayDenNgay.Location.Y + 1);
                }
                // pnVT1_4LanDauBoXung is moved right under pnLoaiTien, using its height, so it is
                // placed again after pnLoaiTien moves.
                pnVT1_4LanDauBoXung.Location = new Point(pnLoaiTien.Location.X, pnLoaiTien.Location.Y + pnLoaiTien.Height + 1);
            }

            #region 552 - BC chi tiet 6 thang 553 Báo cáo về thu nhập áp dụng mức thuễ suất SXKD
            if (menuID == "A4" || menuID == "99")
            {
                pnVT1_5DanhMucNghe.Location = new Point(pnVT1_5DanhMucNghe.Location.X,
                    pnVT1_3TuNgayDenNgay.Location.Y + 1);

                pnMaHSDNHT.Location = new Point(pnMaHSDNHT.Location.X,
                    pnVT1_3TuNgayDenNgay.Location.Y + 2);
            } 
            #endregion

            #region 27 - Thông báo dừng, tiếp tục THĐC/ DCSDĐ
            // For B8 the notice-number fields are shown, and pnThongBao is put at pnMaHSDNHT's X,
            // two pixels under the range panel's top.
            if (menuID == "B8")
            {
                ShowDetailpnSoTb(true);
                pnThongBao.Location = new Point(pnMaHSDNHT.Location.X, pnVT1_3TuNgayDenNgay.Location.Y + 2);
            }
            #endregion

            #region 71BK_BH - Bảng kê hóa đơn theo thuế suất - (Kê khai thuế GTGT tổng hợp cơ sở kinh doanh trong KCN)
            if (menuID == "71" || menuID == "D4")
            {
                pnThuHo.Location = new Point(pnThuHo.Location.X, pnVT1_4LanDauBoXung.Location.Y - 1);
            }
            #endregion
            // Arranges the outer panels only after every inner panel has its position.
            ArrangeVerticalPanel(pnVT1);

            ArrangeVerticalPanel(pnPhanTrenCho);

            #region Kê khai thuế TNCN - Bổ sung
            if (menuID == "95")
            {
                ArrangeHorizonPanel(pnRDLanDauBoXung);
                pnRDLanDauBoXung.Location = new Point(pnVT1_2NgayThangQuyNam.Location.X, pnRDLanDauBoXung.Location.Y);
            }
            #endregion

            // Form width is pnVT1's width plus ctrPadR plus 4. Height adds pnPhanTrenCho's height,
            // pnDenNgay's Y and the header height, plus 4.
            Size = new Size(pnVT1.Size.Width + ctrPadR + 4, this.pnPhanTrenCho.Size.Height + pnDenNgay.Location.Y + pbHeader.Height + 4);
            this.pnPhanTrenCho.Width = this.Size.Width - 4;
            #region gan gia tri ban dau cho groidParent -> compress mot so form
            // The first Resize stores the form width in widthPeriod; later calls reuse that stored
            // width for panelPeriod even if the form grows or shrinks.
            if (widthPeriod == 0)
            {
                widthPeriod = this.Size.Width;
                WinSettings.myHTKKSystems.panelPeriod.Width = this.Size.Width;
            }
            else
            {
                WinSettings.myHTKKSystems.panelPeriod.Width = widthPeriod;
            }
            WinSettings.myHTKKSystems.panelPeriod.Height = this.pnPhanTrenCho.Height + pbHeader.Height + 4;
            FormProcess.EndControlUpdate(WinSettings.myHTKKSystems);
            #endregion gan gia tri ban dau cho groidParent -> compress mot so form
        }

        /// <summary>
        /// Shows the first-filing state: the revision-count and date panels are hidden, and whether
        /// the appendix grid is shown depends on strKieuKy and menuID.
        /// </summary>
        private void OptChinhthuc_CheckedChanged(object sender, EventArgs e)
        {
            pnLan.Visible = false;
            pnNgayLap.Visible = false;

            #region TB-TS (HSQT)

            // For B8, the notice number and date can be edited only when this option is not
            // checked; checking it also clears both.
            if (menuID == "B8")
            {
                txtSoTb.Enabled = !OptChinhthuc.Checked;
                mskNgayTb.Enabled = !OptChinhthuc.Checked;
                if (OptChinhthuc.Checked)
                {
                    txtSoTb.Text = string.Empty;
                    mskNgayTb.Text = string.Empty;
                }
            }

            #endregion


            #region Nheo de lay phu luc
            // For this group of strKieuKy values the appendix appears only for menu H4 and is
            // hidden for every other menu.
            if (strKieuKy == "12" || strKieuKy == "21" || strKieuKy == "6" || strKieuKy == "18"
                || strKieuKy == "24" || strKieuKy == "2" || strKieuKy == "29" || strKieuKy == "8"
                || strKieuKy == "30" || strKieuKy == "31" || strKieuKy == "36" || strKieuKy == "13")
            {
                #region ToKhai PL04 Quyết toán thuế TNCN
                if (menuID == "H4")
                {
                    pnVT2_PhuLucKeKhai.Visible = true;
                    LoadPhuLucSpread();
                }
                else
                    pnVT2_PhuLucKeKhai.Visible = false;
                #endregion
            }
            else if (strKieuKy == "33")
            {
                // For strKieuKy "33" the appendix follows the monthly box: shown and loaded when
                // it is checked, hidden otherwise.
                if (chkTkhaiThang.Checked)
                {
                    pnVT2_PhuLucKeKhai.Visible = true;
                    LoadPhuLucSpread();
                }
                else
                {
                    pnVT2_PhuLucKeKhai.Visible = false;
                }
            }
            else
            {
                // For other kinds the appendix is shown when this option is checked or menuID is
                // in the list, and only if the elemList field holds more than two entries.
                if (OptChinhthuc.Checked || "30,I5,K9,K1,M7,K6,K8,73,55,71,31,P2".Contains(menuID))
                {
                    if (elemList.Count > 2)
                    {
                        pnVT2_PhuLucKeKhai.Visible = true;
                        LoadPhuLucSpread();
                    }

                }
                else
                {
                    // When this option is not checked and the menu is not listed, the appendix
                    // rows are unticked and unlocked, except when strKieuKy is "42".
                    if (strKieuKy != "42")
                        axfpsPhuLucLockedSetAllValues(false);
                }
            }
            #endregion Nheo de lay phu luc

            ArrangeVerticalPanel(pnVT1_4LanDauBoXung);
            isCheckOptions = true;
            UpdatePeriodByVerSion();
        }

        /// <summary>
        /// Sets the first column of every appendix row; only value false has an effect, which
        /// unticks and unlocks each row and the select-all box.
        /// </summary>
        private void axfpsPhuLucLockedSetAllValues(bool value)
        {
            try
            {
                // Reads the Validity children fresh from xmlNode into a local list; with no
                // children the list is null and nothing changes.
                XmlNodeList elemList = xmlNode.SelectSingleNode("Validity").HasChildNodes ? xmlNode.SelectSingleNode("Validity").ChildNodes : null;
                // Needs more than two entries, the same limit the first-filing handler uses before
                // it loads the grid.
                if (value == false && elemList != null && elemList.Count > 2)
                {
                    // Cuts the grid down to one row per Validity entry, so the loop below never
                    // goes beyond that count.
                    if (axfpsPhuLuc.Sheets[0].RowCount > elemList.Count)
                        axfpsPhuLuc.Sheets[0].RowCount = elemList.Count;
                    for (int i = 0; i < axfpsPhuLuc.Sheets[0].RowCount; i++)
                    {
                        // Both the value and the lock of column 0 get the same flag.
                        axfpsPhuLuc.Sheets[0].Cells[i, 0].Value = value;
                        axfpsPhuLuc.Sheets[0].Cells[i, 0].Locked = value;
                    }
                    // The select-all box gets the same value and is enabled as its opposite, so
                    // with false it is unticked and enabled.
                    chkChonPhuLucKeKhaiAll.Checked = value;
                    chkChonPhuLucKeKhaiAll.Enabled = !value;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Shows the supplementary-filing state: it shows the revision-count and creation-date
        /// panels, finds the next filing number from the main filing's data file, and reloads the
        /// appendix.
        /// </summary>
        private void OptBosung_CheckedChanged(object sender, EventArgs e)
        {
            try
            {


                pnLan.Visible = true;

                // These five menus never show the revision-count panel; the same five skip the
                // file lookup and UpdatePeriodByVerSion below.
                if (menuID == "G4" || menuID == "N5" || menuID == "H5" || menuID == "O7" || menuID == "P5") pnLan.Visible = false;

                pnNgayLap.Visible = true;


                #region Nheo de lay phu luc

                // Unlike the first filing, these kinds and menus always show the appendix; others
                // need elemList with more than three entries, and a null elemList hides it.
                if (strKieuKy == "5" || strKieuKy == "35" || "30,I5,K9,K1,M7,K6,K8,73,55,71,31,P2".Contains(menuID)
                    || strKieuKy == "42")
                {
                    pnVT2_PhuLucKeKhai.Visible = true;
                }
                else
                {
                    if (elemList != null && elemList.Count > 3)
                    {
                        pnVT2_PhuLucKeKhai.Visible = true;
                    }
                    else
                    {
                        pnVT2_PhuLucKeKhai.Visible = false;
                    }
                }

                // Puts pnRDLanDauBoXung just under the top of pnQuyetToan_LienTuc, then pnNgayLap
                // under it; the order matters because each Y comes from the previous panel.
                pnRDLanDauBoXung.Location = new Point(pnRDLanDauBoXung.Location.X, pnQuyetToan_LienTuc.Location.Y + 1);

                pnNgayLap.Location = new Point(pnNgayLap.Location.X, pnRDLanDauBoXung.Location.Y + 1);

                ArrangeVerticalPanel(pnVT1_4LanDauBoXung);


                // This handler also fires on uncheck, so the lookup and date fill below run only
                // when the option is now checked.
                if (OptBosung.Checked == true)
                {
                    // Must run first: the file-name calls below read the period from
                    // WinSettings.TTPeriodInfo.
                    GetPeriodInfo(WinSettings.TTPeriodInfo);

                    if (menuID == "G4" || menuID == "N5" || menuID == "H5" || menuID == "O7" || menuID == "P5")
                    {
                    }
                    else { 
                        // Builds the main filing's full path from the data folder for the taxpayer
                        // code in HTKKHeaderInfo.mst, the sheet file name and strVersionXML.
                        strFileNameExtend = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);

                        fullNameDataFileToKhaiChinh = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, strDataFileToKhaiChinh,
                            HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", strVersionXML);       

                        // The next supplementary filing number comes from that main data file and
                        // the file-name suffix.
                        txtLan.Text = WinFnProcess.GetSoLanKeKhai(fullNameDataFileToKhaiChinh, strFileNameExtend); }
                    // Creation date defaults to today in dd/MM/yyyy with day and month padded to
                    // two digits, for example 05/03/2024.
                    mskNgayLapKHBS.Text = DateTime.Now.Day.ToString().PadLeft(2, '0') + "/" + DateTime.Now.Month.ToString().PadLeft(2, '0') + "/" + DateTime.Now.Year;
                    #region TH 24 : TK từng lần PS, mau ko o trong khoi nay
                    // For these kinds and menus the creation-date panel is hidden again even
                    // though it was shown above; strKieuKy "12" is excluded for menus 77, 87, 88
                    // and 97.
                    if (strKieuKy == "24" || strKieuKy == "25" || strKieuKy == "5" ||
                        (strKieuKy == "12" && (menuID != "77" && menuID != "87" && menuID != "88" && menuID != "97")) ||
                        (strKieuKy == "2" || strKieuKy == "29" || strKieuKy == "30" || strKieuKy == "31"
                            || strKieuKy == "35" || menuID == "G4" || menuID == "N5" || menuID == "H5" || menuID == "O7" || menuID == "P5"
                            || menuID == "L6" || strKieuKy == "37" || strKieuKy == "42" || menuID == "P2") || menuID == "P7")
                    {
                        pnNgayLap.Visible = false;
                    }
                    #endregion
                    else
                        pnNgayLap.Visible = true;

                    // Loads the appendix grid only in the checked branch, after the panel
                    // visibility above is settled.
                    LoadPhuLucSpread();

                }

                #endregion Nheo de lay phu luc

                ArrangeVerticalPanel(pnVT1_4LanDauBoXung);

                isCheckOptions = true;

                // The five menus listed above skip the version update; every other menu
                // recalculates it after isCheckOptions is set.
                if (menuID == "G4" || menuID == "N5" || menuID == "H5" || menuID == "O7" || menuID == "P5") { }
                else { UpdatePeriodByVerSion(); }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
    }
}

/*
 * Handles what happens when focus leaves the period-entry boxes on the tax-period form: month,
 * year, from/to date, from/to month and a supplementary date. Each handler first normalizes the
 * text in the box it leaves. It then fills in the fields that depend on it, driven by menuID,
 * periodTypeValue, strKieuKy and the form's checkboxes. When the appendix panel is visible and the
 * value differs from the one stored in WinSettings.TTPeriodInfo, it reloads the appendix spread,
 * and most handlers finish with UpdatePeriodByVerSion. CheckTuNgayDenNgay checks the from/to date
 * pair rule by rule; on the first failure it shows a coded frmMessage, moves focus and returns
 * false. Every method catches exceptions and passes them to HTKKFile.Log, so a failed parse stops
 * the remaining steps and leaves the fields partly updated.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Linq;

using FarPoint.Win.Spread;

using TAX.HTKK.Utilities;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Control;

using TAX.HTKK.Business;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        #region "-- mskMonth_Leave  --"
        /// <summary>
        /// Runs only when the month box is not empty. It pads the month to two digits and reloads
        /// the appendix when the month changed. For periodTypeValue "11" with the monthly checkbox
        /// ticked, it rewrites the from/to dates to cover that whole month. It then refreshes the
        /// 01/GTGT list if the month changed and ends with the event notifier and the period
        /// update.
        /// </summary>
        private void mskMonth_Leave(object sender, System.EventArgs e)
        {
            try
            {
                if (mskMonth.Text.Length > 0)
                {
                    
                    if (pnVT2_PhuLucKeKhai.Visible)
                    {
                        // Padding happens before the comparison, so a typed "3" is compared as
                        // "03" against the stored month.
                        mskMonth.Text = mskMonth.Text.PadLeft(2,'0');
                        if (!mskMonth.Text.Equals(WinSettings.TTPeriodInfo.Thang))
                        {
                            LoadPhuLucSpread();
                        }
                    }
                    else
                    {
                        // Both branches pad the month, but only the branch with the visible
                        // appendix panel can reload the spread.
                        mskMonth.Text = mskMonth.Text.PadLeft(2, '0');
                    }
                    #region "Xử lý riêng cho Tờ khai quyết toán TNCN 02/QTT-TNCN"
                    if (periodTypeValue.Equals("11"))
                    {
                        // int.Parse throws on an empty or non-numeric year. The catch then logs
                        // the error, and loadDMNN_01GTGT, the event notifier and
                        // UpdatePeriodByVerSion are all skipped.
                        int year = int.Parse(mskYear.Text);
                        if (chkTkhaiThang.Checked)
                        {
                            int month = int.Parse(mskMonth.Text);
                            mskTuNgay.Text = "01/" + month.ToString().PadLeft(2, '0') + "/" + year.ToString();
                            // The first day of the next month minus one day gives the last day of
                            // the month. For example, month 02 of 2024 gives 01/03/2024 minus one
                            // day, which is 29/02/2024, so the range becomes 01/02/2024 to
                            // 29/02/2024.
                            DateTime dateEnd = new DateTime(year, month, 1).AddMonths(1);
                            dateEnd = dateEnd.AddDays(-1);
                            mskDenNgay.Text = dateEnd.ToString("dd/MM/yyyy");
                        }
                    } 
                    #endregion

                    #region "Xử lý riêng cho tờ khai 01/GTGT"
                    // This comparison runs whether or not the appendix panel is visible, and it
                    // uses the padded text.
                    if (!mskMonth.Text.Equals(WinSettings.TTPeriodInfo.Thang))
                    {
                        loadDMNN_01GTGT();
                    } 
                    #endregion
                    // Passes the appendix spread, the form's control lists and this handler's own
                    // name, obtained through reflection at run time.
                    WinDoWorkEvent.event_Leave(axfpsPhuLuc, listCheckBox, listMaskedTextBox, listComboBox, listRadioButton, MethodBase.GetCurrentMethod().Name);
                    UpdatePeriodByVerSion();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
        #region "-- Period_31  --"
        private void Period_31()
        {
            try
            {
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
        #region "-- mskYear_Leave  --"
        /// <summary>
        /// Runs only when the year box is not empty. It normalizes the year and then recomputes the
        /// from/to months and from/to dates. Depending on the case, the dates follow the
        /// financial-year start, the selected quarter or the calendar year, and periodTypeValue
        /// "11" has its own date rules. After that it reloads the appendix, applies the custom and
        /// version period settings, refreshes the 01/GTGT list and sets the HSDNHT controls for
        /// 2021 onward. Some fields are written more than once, and the last write wins, so the
        /// order of these blocks decides the final values.
        /// </summary>
        private void mskYear_Leave(object sender, System.EventArgs e)
        {
            try
            {
                if (mskYear.Text.Length > 0)
                {
                    // This text is used in day/month form: it is joined with "/" and the year to
                    // make the from date, and it is split on '/' into two parts below.
                    String M_NgayBatDauNamTaiChinh = WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh;

                    //---Nếu là năm hợp lệ thì định dạng lại ---------------
                    if (HTKKFormater.IsYear(mskYear.Text))
                    {
                        // The year is reformatted through DateUtils with the "YYYY" pattern only
                        // when HTKKFormater.IsYear accepts the text. Otherwise the text is left as
                        // typed.
                        DateUtils dt2 = new DateUtils();
                        DateTime dtYear;
                        dtYear = dt2.ToDate(mskYear.Text, "YYYY").Value;
                        mskYear.Text = dt2.ToString(dtYear, "YYYY");
                    }

                    //--- Update Phụ lục tờ khai: 01-4/GTGT, 01-2/TAIN-BVMT, 01-2/TTDB--------
                    if ("P8,P9,Q1,Q2,Q3".Contains(menuID))
                    {
                        // The condition above is a substring test on the comma-joined list, so
                        // menuID matches when it occurs anywhere in that string, for example "Q2".
                        axfpsPhuLucSetAllValues(true);
                    }
                    //--- tờ 031KK_TT130: đối với GD4 mảng tên
                    if (menuID.Equals("31"))
                    { Period_31(); }

                    // For menuID "28" with the year checkbox ticked, the month range becomes 01 to
                    // 02 of the year, but only when the year differs from the stored Nam. Other
                    // menus with the year checkbox get 01 to 12, as long as the quarter checkbox
                    // is clear and both month boxes are visible.
                    if (menuID.Equals("28"))
                    {
                        if (ckNam.Checked)
                        {
                            if (!mskYear.Text.Equals(WinSettings.TTPeriodInfo.Nam))
                            {
                                mskTuThang.Text = "01/" + mskYear.Text;
                                mskDenThang.Text = "02/" + mskYear.Text;
                            }
                        }
                    }                   
                    else if (ckNam.Checked && !chkTKQuy.Checked && mskTuThang.Visible && mskDenThang.Visible)
                    {
                        mskTuThang.Text = "01/" + mskYear.Text;
                        mskDenThang.Text = "12/" + mskYear.Text;
                    }
                    //----------------------------
                    // Ngày bắt đầu theo quyết toán
                    // ---------------------------
                    if (mskTuNgay.Visible && mskDenNgay.Visible)
                    {                                            
                        // When the financial-year start is empty, none of the date branches below
                        // run, and the from/to dates keep their current text.
                        if (!M_NgayBatDauNamTaiChinh.Equals("")) //Nếu quyết toán theo năm dương lịch
                        {   
                            // Both lists are substring tests. A menuID found in either list takes
                            // its dates from the financial-year start.
                            if ("03,78,58,53,54,A2,A5,A6,A7,B3,B4,C1,C2,C3,C4,C5,N8".Contains(menuID)
                                || "N8,C6,C7,T5,H4".Contains(menuID))
                            {
                                string[] arrDay = M_NgayBatDauNamTaiChinh.Split('/');
                                mskTuNgay.Text = M_NgayBatDauNamTaiChinh + "/" + mskYear.Text;
                                DateUtils oDateUntils = new DateUtils();
                                // The end date comes from GeneralFunctions.NgayCuoiNamTaiChinh,
                                // called with the year and the two parts of the start text, and is
                                // formatted "DDMMYYYY". Parts that do not parse become 0 through
                                // ConvertToInt.
                                mskDenNgay.Text = oDateUntils.ToString(TAX.HTKK.Business.GeneralFunctions.NgayCuoiNamTaiChinh(ConvertHelpers.ConvertToInt(mskYear.Text,0), ConvertHelpers.ConvertToInt(arrDay[1],0), ConvertHelpers.ConvertToInt(arrDay[0],0)), "DDMMYYYY");
                            }
                            else if (strKieuKy.Equals("15")) // Xử lý tờ khai quyết toán
                            {
                                // cbbQuy.SelectedIndex is zero-based, so adding 1 gives the
                                // quarter number. For example, index 1 gives quarter 2; if the
                                // helpers map it to months 4 and 6, year 2023 gives 01/04/2023 to
                                // 30/06/2023.
                                int tuthang = GeneralFunctions.QuarterToFirstMonth(cbbQuy.SelectedIndex + 1);
                                int denthang = GeneralFunctions.QuarterToLastMonth(cbbQuy.SelectedIndex + 1);
                                int year = 0;
                                // If the year does not parse, both date boxes are left unchanged.
                                if (int.TryParse(mskYear.Text.Trim(), out year))
                                {
                                    DateTime dtTungay = new DateTime(year, tuthang, 1);
                                    // DaysInMonth gives the true last day of the month, including
                                    // 29 February in leap years.
                                    DateTime dtDenngay = new DateTime(year, denthang, DateTime.DaysInMonth(year, denthang));
                                    mskTuNgay.Text = dtTungay.ToString("dd/MM/yyyy");
                                    mskDenNgay.Text = dtDenngay.ToString("dd/MM/yyyy");
                                }
                            }
                            else
                            {
                                // This is the fallback range: the whole calendar year.
                                mskTuNgay.Text = "01/01/" + mskYear.Text;
                                mskDenNgay.Text = "31/12/" + mskYear.Text;
                            }          
                        }                       
                    }

                    // This block runs after the month assignments above and overwrites them
                    // whenever both month boxes are visible. A stored KieuKy of "Q" gives the
                    // selected quarter's months; any other value gives 01 to 12, which also
                    // replaces the 01 to 02 range set for menuID "28".
                    if (mskTuThang.Visible && mskDenThang.Visible)
                    {
                        if (WinSettings.TTPeriodInfo.KieuKy.Equals("Q"))
                        {
                            // The quarter's first and last months are padded to two digits, so
                            // month 4 with year 2023 becomes "04/2023".
                            mskTuThang.Text = GeneralFunctions.QuarterToFirstMonth(cbbQuy.SelectedIndex + 1).ToString().PadLeft(2, '0') + "/" + mskYear.Text;
                            mskDenThang.Text = GeneralFunctions.QuarterToLastMonth(cbbQuy.SelectedIndex + 1).ToString().PadLeft(2, '0') + "/" + mskYear.Text;
                        }
                        else
                        {
                            mskTuThang.Text = "01/" + mskYear.Text;
                            mskDenThang.Text = "12/" + mskYear.Text;
                        }
                    }
                    #region "-- Xử lý riêng cho Tờ khai thuế TNCN --"
                    if (periodTypeValue.Equals("11"))
                    {
                        // int.Parse throws on an invalid year. The catch then skips the appendix
                        // reload, SetPeriodCustom, UpdatePeriodByVerSion and the HSDNHT steps
                        // below.
                        int year = int.Parse(mskYear.Text);
                        if (strKieuKy == "38")
                        {
                            // Both the quarter text and the year must convert to positive integers
                            // before setQuyByNgayBatDauTC is called. Otherwise nothing changes.
                            if (ConvertHelpers.ConvertToInt(cbbQuy.Text, 0) > 0 && ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 0)
                                setQuyByNgayBatDauTC(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0));//Quyết toán TNCN theo năm
                        }
                        else
                        {
                            if (chkTkhaiThang.Checked)
                            {
                                // This is the same month-range calculation as in mskMonth_Leave,
                                // reading the month box. An empty month makes int.Parse throw.
                                int month = int.Parse(mskMonth.Text);
                                mskTuNgay.Text = "01/" + month.ToString().PadLeft(2, '0') + "/" + year.ToString();
                                DateTime dateEnd = new DateTime(year, month, 1).AddMonths(1);
                                dateEnd = dateEnd.AddDays(-1);
                                mskDenNgay.Text = dateEnd.ToString("dd/MM/yyyy");
                            }
                            else if (chkTKKy.Checked)
                            {
                                // cbbKy index 1 builds a range ending in December, and index 0 a
                                // range ending in June. The end day comes from DaysInMonth, which
                                // gives 31 and 30.
                                if (cbbKy.SelectedIndex == 1)
                                {
                                    mskTuNgay.Text = "01/07" + mskYear.Text;
                                    mskDenNgay.Text = DateTime.DaysInMonth(ConvertHelpers.ConvertToInt(mskYear.Text,0), 12).ToString() + "/12/" + mskYear.Text;
                                }
                                if (cbbKy.SelectedIndex == 0)
                                {
                                    mskTuNgay.Text = "01/01" + mskYear.Text;
                                    mskDenNgay.Text = DateTime.DaysInMonth(ConvertHelpers.ConvertToInt(mskYear.Text, 0), 6).ToString() + "/06/" + mskYear.Text;
                                }
                            }
                            else
                            {
                                // This is the quarterly case. cbbQuy.Text is parsed with
                                // int.Parse, so non-numeric text throws, and the quarter's first
                                // and last days come from the GeneralFunctions helpers.
                                int quy = int.Parse(cbbQuy.Text);
                                DateTime dateStart = GeneralFunctions.GetNgayDauQuy(quy, year, 1, 1);
                                DateTime dateEnd = GeneralFunctions.GetNgayCuoiQuy(quy, year, 1, 1);
                                mskTuNgay.Text = dateStart.ToString("dd/MM/yyyy");
                                mskDenNgay.Text = dateEnd.ToString("dd/MM/yyyy");
                            }
                        }
                    } 
                    #endregion
                    // The appendix is reloaded only when the normalized year differs from the
                    // stored Nam.
                    if (pnVT2_PhuLucKeKhai.Visible)
                    {
                        if (!mskYear.Text.Equals(WinSettings.TTPeriodInfo.Nam))
                        {
                            LoadPhuLucSpread();
                        }
                    }
                    // These calls run after all the date and month fields have been rewritten, so
                    // they see the final values.
                    SetPeriodCustom();
                    UpdatePeriodByVerSion();

                    #region "Xử lý riêng cho tờ khai 01/GTGT"
                    if (!mskYear.Text.Equals(WinSettings.TTPeriodInfo.Nam))
                    {
                        loadDMNN_01GTGT();
                    }
                    #endregion

                    #region Xử lý nhóm HSDNHT
                    // A year below 2021 disables and clears the HSDNHT combo. Unparsable text
                    // converts to 0 and is treated the same way. From 2021 on, the combo is only
                    // enabled and its text is kept. A hidden combo is never touched.
                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021)
                    {
                        if (cbMaHSDNHT_DADT.Visible)
                        {
                            cbMaHSDNHT_DADT.Enabled = false;
                            cbMaHSDNHT_DADT.Text = "";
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
                    #region Xử lý mã HSĐN-HT–ĐADT
                    // The code-entry text box follows the same 2021 rule as the combo above.
                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2021)
                    {
                        if (txtMaHSDNHT_DADT.Visible)
                        {
                            txtMaHSDNHT_DADT.Enabled = false;
                            txtMaHSDNHT_DADT.Text = "";
                        }
                    }
                    else
                    {
                        if (txtMaHSDNHT_DADT.Visible)
                        {
                            txtMaHSDNHT_DADT.Enabled = true;
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region "-- mskTuNgay_Leave  --"
        /// <summary>
        /// The box is reformatted, and the appendix possibly reloaded, only when the text converts
        /// to a date. UpdatePeriodByVerSion and CheckNextDenThangTheoQuyetToan run even when the
        /// text is not a valid date.
        /// </summary>
        private void mskTuNgay_Leave(object sender, System.EventArgs e)
        {
            try
            {
                bool convert;
                DateTime dtTemp = HTKKFormater.ConvertToDateTime(mskTuNgay.Text, out convert);
                if (convert)
                {
                    mskTuNgay.Text = HTKKFormater.FormatDdmmyyyy(mskTuNgay.Text);
                    if (pnVT2_PhuLucKeKhai.Visible)
                    {
                        if (!mskTuNgay.Text.Equals(WinSettings.TTPeriodInfo.TuNgay))
                        {
                            LoadPhuLucSpread();
                        }
                    }
                }

                UpdatePeriodByVerSion();
                CheckNextDenThangTheoQuyetToan();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
        #region "-- mskDenNgay_Leave  --"
        /// <summary>
        /// This mirrors mskTuNgay_Leave for the to date, compared against the stored DenNgay,
        /// except that CheckNextDenThangTheoQuyetToan is not called.
        /// </summary>
        private void mskDenNgay_Leave(object sender, System.EventArgs e)
        {
            try
            {
                bool convert;
                DateTime dtTemp = HTKKFormater.ConvertToDateTime(mskDenNgay.Text, out convert);
                if (convert)
                {
                    mskDenNgay.Text = HTKKFormater.FormatDdmmyyyy(mskDenNgay.Text);
                    if (pnVT2_PhuLucKeKhai.Visible)
                    {
                        if (!mskDenNgay.Text.Equals(WinSettings.TTPeriodInfo.DenNgay))
                        {
                            LoadPhuLucSpread();
                        }
                    }
                }
                UpdatePeriodByVerSion();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
        #region "-- mskTuThang_Leave  --"
        /// <summary>
        /// Prefixes the month text with "01/" to build a full date and formats it. If the result is
        /// 10 characters long, like "01/03/2023", a slice of it is written back. Substring(3,7)
        /// gives "03/2023", Substring(4,6) gives "3/2023" and Substring(6,4) gives "2023".
        /// </summary>
        private void mskTuThang_Leave(object sender, System.EventArgs e)
        {
            try
            {
                string strNgayBatDau = "";
                // For menuID "Q4" the box is treated as holding only a year, and the current month
                // is inserted, padded to two digits. For example, text "2023" entered in March
                // gives "01/03/2023".
                if (menuID == "Q4")
                    strNgayBatDau = HTKKFormater.FormatDdmmyyyy("01/" + (DateTime.Now.Month.ToString().Length == 1 ? "0" + DateTime.Now.Month.ToString() : DateTime.Now.Month.ToString()) + "/" + mskTuThang.Text);//Tờ khai Quyết toán
                else
                    strNgayBatDau = HTKKFormater.FormatDdmmyyyy("01/" + mskTuThang.Text);
                // Formatting that does not produce a 10-character string leaves the box text
                // unchanged.
                if (strNgayBatDau.Length == 10)
                {
                    if (menuID == "99" || menuID == "H6" || menuID == "Q4")//Tờ khai Quyết toán
                    {
                        // cboKieuKy.SelectedValue.ToString() throws when nothing is selected, and
                        // the catch then skips the rest of the handler. Kind "5" is tested on its
                        // own, outside the else-if chain, so it keeps only the year.
                        string kieuKy = cboKieuKy.SelectedValue.ToString();
                        if (kieuKy == "5")
                        {
                            mskTuThang.Text = strNgayBatDau.Substring(6, 4);
                        }
                        if (kieuKy == "1")
                        {
                            mskTuThang.Text = strNgayBatDau.Substring(3, 7);
                        }
                        else if (kieuKy == "2")
                        {
                            mskTuThang.Text = strNgayBatDau.Substring(4, 6);
                        }
                        else if (kieuKy == "3")
                        {
                            mskTuThang.Text = strNgayBatDau.Substring(3, 7);
                        }
                        else if (kieuKy == "4")
                        {
                            mskTuThang.Text = strNgayBatDau.Substring(4, 6);
                        }
                    }
                    else
                    {
                        // With the from-quarter-to-quarter checkbox ticked, the 6-character slice
                        // is used. Otherwise the box gets "MM/yyyy".
                        if (chkTuQuyDenQuy.Checked)
                            mskTuThang.Text = strNgayBatDau.Substring(4, 6);//TH kiểu kỳ quý
                        else
                            mskTuThang.Text = strNgayBatDau.Substring(3, 7);
                    }
                }
                // For menuID "A4" or "99", the HSDNHT combo is enabled only when cboNganhKD's
                // value is "0039" and the year part of the to-month is 2021 or later. For example,
                // "12/2021" splits into "12" and "2021". A to-month with no '/' splits into one
                // part, and the combo is left as it is.
                if (menuID == "A4" || menuID == "99")
                {
                    string[] arrpDenThang;
                    arrpDenThang = mskDenThang.Text.Split('/');
                    if (arrpDenThang != null && arrpDenThang.Length > 1)
                    {
                        // SelectedValue.Equals throws when no industry is selected. The exception
                        // is caught, and LoadPhuLucSpread is then skipped.
                        if (cboNganhKD.SelectedValue.Equals("0039"))
                        {
                            if (ConvertHelpers.ConvertToInt(arrpDenThang[1], 0) >= 2021)
                            {
                                cbMaHSDNHT_DADT.Enabled = true;
                            }
                            else
                            {
                                cbMaHSDNHT_DADT.Enabled = false;
                                cbMaHSDNHT_DADT.Text = "";
                            }
                        }
                        else
                        {
                            cbMaHSDNHT_DADT.Enabled = false;
                            cbMaHSDNHT_DADT.Text = "";
                        }
                    }

                }
                // Unlike the date handlers, this handler reloads the appendix without comparing
                // the value to the stored period.
                LoadPhuLucSpread();
                CheckNextDenThangTheoQuyetToan();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
        #region "-- mskDenThang_Leave  --"
        /// <summary>
        /// Mirrors mskTuThang_Leave for the to-month box. The differences are that kind "3" keeps
        /// the 6-character slice, kind "4" keeps the 7-character slice and
        /// CheckNextDenThangTheoQuyetToan is not called.
        /// </summary>
        private void mskDenThang_Leave(object sender, System.EventArgs e)
        {
            try
            {
                string strNgayBatDau = "";
                if (menuID == "Q4")
                    strNgayBatDau= HTKKFormater.FormatDdmmyyyy("01/" + (DateTime.Now.Month.ToString().Length == 1 ? "0" + DateTime.Now.Month.ToString() : DateTime.Now.Month.ToString()) + "/" + mskDenThang.Text);//Tờ khai Quyết toán
                else
                    strNgayBatDau= HTKKFormater.FormatDdmmyyyy("01/" + mskDenThang.Text);
                if (strNgayBatDau.Length == 10)
                {
                    if (menuID == "99" || menuID == "H6" || menuID == "Q4")//Tờ khai Quyết toán
                    {
                        string kieuKy = cboKieuKy.SelectedValue.ToString();
                        
                        if (kieuKy == "5")
                        {
                            mskDenThang.Text = strNgayBatDau.Substring(6, 4);
                        }
                        if (kieuKy == "1")
                        {
                            mskDenThang.Text = strNgayBatDau.Substring(3, 7);
                        }
                        else if (kieuKy == "2")
                        {
                            mskDenThang.Text = strNgayBatDau.Substring(4, 6);
                        }
                        else if (kieuKy == "3")
                        {
                            mskDenThang.Text = strNgayBatDau.Substring(4, 6);
                        }
                        else if (kieuKy == "4")
                        {
                            mskDenThang.Text = strNgayBatDau.Substring(3, 7);
                        }
                    }
                    else
                    {
                        if (chkTuQuyDenQuy.Checked)
                            mskDenThang.Text = strNgayBatDau.Substring(4, 6);//TH kiểu kỳ quý
                        else
                            mskDenThang.Text = strNgayBatDau.Substring(3, 7);
                    }
                }
                string[] arrpDenThang;
                if (menuID == "A4" || menuID == "99")
                {
                    // Here the to-month text split on '/' has just been rewritten by this handler,
                    // so the year check uses the normalized value.
                    arrpDenThang = mskDenThang.Text.Split('/');
                    if (arrpDenThang != null && arrpDenThang.Length > 1)
                    {
                        if (cboNganhKD.SelectedValue.Equals("0039"))
                        {
                            if (ConvertHelpers.ConvertToInt(arrpDenThang[1], 0) >= 2021)
                            {
                                cbMaHSDNHT_DADT.Enabled = true;
                            }
                            else
                            {
                                cbMaHSDNHT_DADT.Enabled = false;
                                cbMaHSDNHT_DADT.Text = "";
                            }
                        }
                        else
                        {
                            cbMaHSDNHT_DADT.Enabled = false;
                            cbMaHSDNHT_DADT.Text = "";
                        }
                    }

                }

                // The appendix is reloaded on every leave of this box, even when the text did not
                // change.
                LoadPhuLucSpread();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region "-- mskNgayLapKHBS_Leave  --"
        /// <summary>
        /// Removes the mask's '/' literals and '_' prompts to test whether anything was typed. A
        /// blank "__/__/____" becomes empty and is left alone; anything else is reformatted to
        /// dd/MM/yyyy.
        /// </summary>
        private void mskNgayLapKHBS_Leave(object sender, System.EventArgs e)
        {
            try
            {
                if (!HTKKFormater.isNullString(mskNgayLapKHBS.Text.Replace("/", "").Replace("_", "")))
                {
                    string temp = HTKKFormater.FormatDdmmyyyy(mskNgayLapKHBS.Text);
                    mskNgayLapKHBS.Text = temp;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region "-- Check Thong Tin Ngay Dau Ngay Cuoi --"

        /// <summary>
        /// Returns true when the from/to date panels are hidden. Otherwise it checks the dates in
        /// order: format of each, order, span, year, future start, per-quarter or per-month bounds,
        /// and the current-month limit. The first failure shows a coded message, focuses a box and
        /// returns false. An exception is logged, and the method returns whatever bRS held when the
        /// exception was thrown.
        /// </summary>
        private bool CheckTuNgayDenNgay()
        {
            bool bRS = true;
            try
            {
                string kieuKy = WinSettings.TTPeriodInfo.KieuKy;
                if (pnTuNgay.Visible & pnDenNgay.Visible)
                {
                    // bRS receives the conversion result directly, so when both conversions
                    // succeed it is already true for the rest of the checks.
                    DateTime dtTuNgay = HTKKFormater.ConvertToDateTime(mskTuNgay.Text, out bRS);

                    #region "TH kiểm tra phải có định dạng ngày tháng năm"
                    if (!bRS)
                    {
                        frmMessage objMessSendFile = new frmMessage("0071", "3", "1", "Thông báo");
                        objMessSendFile.ShowDialog();
                        mskTuNgay.Focus();
                        return bRS;
                    } 
                    #endregion

                    DateTime dtDenNgay = HTKKFormater.ConvertToDateTime(mskDenNgay.Text, out bRS);
                    #region "TH kiểm tra phải có định dạng ngày tháng năm"
                    if (!bRS)
                    {
                        frmMessage objMessSendFile = new frmMessage("0071", "3", "1", "Thông báo");
                        objMessSendFile.ShowDialog();
                        mskDenNgay.Focus();
                        return bRS;
                    } 
                    #endregion

                    #region "TH ngày bắt đầu phải nhỏ hơn ngày kết thúc"
                    // Equal from and to dates pass this check; only a from date later than the to
                    // date is rejected.
                    if (dtTuNgay > dtDenNgay)
                    {
                        frmMessage objMessSendFile = new frmMessage("0069", "3", "1", "Thông báo");
                        objMessSendFile.ShowDialog();
                        mskDenNgay.Focus();
                        bRS = false;
                        return bRS;
                    } 
                    #endregion

                    #region Giới hạn số tháng giữa ngày bắt đầu và ngày kết thúc (tối đa 15 tháng)
                    #region Gia hạn ngày: //-- TT 156/2 --
                    string[] arrDenNgay; 
                    string[] arrTuNgay;
                    arrTuNgay = mskTuNgay.Text.Split('/');
                    arrDenNgay = mskDenNgay.Text.Split('/');

                    // Builds "MMyyyy" keys from the dd/MM/yyyy parts and adds 1 to count both end
                    // months. If GetSoThang returns the month difference, 01/01/2023 to 31/03/2024
                    // counts 15 months and passes, while one more month fails. The listed menuIDs
                    // skip this limit.
                    if (DateUtils.GetSoThang(arrTuNgay[1].PadLeft(2, '0') + arrTuNgay[2], arrDenNgay[1].PadLeft(2, '0') + arrDenNgay[2]) + 1 > 15
                        && menuID != "30" && menuID != "82" && menuID != "80" && menuID != "G7" && menuID != "C9" && menuID != "D6" && menuID != "Q4")
                    {
                        frmMessage objMessSendFile = new frmMessage("0068", "3", "1", "Thông báo");
                        objMessSendFile.ShowDialog();
                        mskDenNgay.Focus();
                        bRS = false;
                        return bRS;
                    }

                    #region "TH kiểm tra từ ngày và đến ngày phải thuộc cùng năm lập tờ khai"
                    // For menuIDs "03" and "83", the declared year must lie between the years of
                    // the from and to dates, inclusive.
                    if (menuID.Equals("03") || menuID.Equals("83"))
                    {
                        // Nhap nam khai bao cao phai nam giua khoang nam tu ngay den ngay
                        if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < ConvertHelpers.ConvertToInt(arrTuNgay[2], 0) || ConvertHelpers.ConvertToInt(mskYear.Text, 0) >ConvertHelpers.ConvertToInt(arrDenNgay[2], 0))
                        {
                            frmMessage objMessSendFile = new frmMessage("0480", "3", "1", "Thông báo");
                            objMessSendFile.ShowDialog();
                            mskDenNgay.Focus();
                            bRS = false;
                            return bRS;
                        }
                    } 
                    #endregion
                    #endregion
                    #endregion

                    #region "TH ngày bắt đầu không vượt quá ngày hiện tại"
                    // DateTime.Now includes the time of day, while the parsed from date is at
                    // midnight, so today's date is still accepted. Only "G7" is exempt from this
                    // check.
                    if (dtTuNgay > System.DateTime.Now)
                    {
                        if (menuID == "G7")//Riêng tờ 01/SD-GLĐ cho phép sửa, bổ sung
                        { }
                        else
                        {
                            frmMessage objMessSendFile = new frmMessage("0401", "3", "1", "Thông báo");
                            objMessSendFile.ShowDialog();
                            mskDenNgay.Focus();
                            bRS = false;
                            return bRS;
                        }
                    }
                    #endregion
                    #region "TH đối với tờ khai 02/TAIN-BVMT và 03/TAIN-BVMT ghi rõ là kỳ Quý"
                    // For these menuIDs ("65" only when the quarter combo is visible), the dates
                    // must stay inside the selected quarter when KieuKy is "Q", or inside the
                    // selected month when it is "M". Any other KieuKy skips this block.
                    if (menuID.Equals("68") || menuID.Equals("14") || menuID.Equals("13")
                        || (menuID.Equals("65") && cbbQuy.Visible) || menuID.Equals("18") || menuID.Equals("38")
                         ||menuID.Equals("62"))
                    {
                        if (kieuKy.Equals("Q"))
                        {
                            if (mskTuNgay.Visible && mskDenNgay.Visible)
                            {
                                // These conversions use the explicit "dd/MM/yyyy" pattern,
                                // matching the format the Leave handlers write into the boxes.
                                DateTime dtTuNgayKiemTra = ConvertHelpers.ConvertToDateTime(mskTuNgay.Text, "dd/MM/yyyy");
                                DateTime dtDenNgayKiemTra = ConvertHelpers.ConvertToDateTime(mskDenNgay.Text, "dd/MM/yyyy");
                                DateTime dtTuNgayKiemTraCheck = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0), 1, 1);
                                DateTime dtDenNgayKiemTraCheck = GeneralFunctions.GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0), 1, 1);
                                #region
                                // Only a to date after the quarter's end, or a from date before
                                // its start, is rejected. A shorter range inside the quarter is
                                // accepted.
                                if (System.DateTime.Compare(dtDenNgayKiemTra, dtDenNgayKiemTraCheck) > 0)
                                {
                                    frmMessage objMessSendFile = new frmMessage("0255", "3", "1", "Thông báo");
                                    objMessSendFile.ShowDialog();
                                    mskDenNgay.Focus();
                                    bRS = false;
                                    return bRS;
                                } 
                                #endregion
                                #region
                                if (System.DateTime.Compare(dtTuNgayKiemTra, dtTuNgayKiemTraCheck) < 0)
                                {
                                    frmMessage objMessSendFile = new frmMessage("0256", "3", "1", "Thông báo");
                                    objMessSendFile.ShowDialog();
                                    mskTuNgay.Focus();
                                    bRS = false;
                                    return bRS;
                                }
                                #endregion
                                #region Ngày bắt đầu tối thiểu
                                // The earliest allowed from date is 01/01/2014 for menuID "62" and
                                // 01/01/2011 for the others in this group.
                                if (menuID.Equals("62") )
                                {
                                    if (System.DateTime.Compare(dtTuNgayKiemTra, new DateTime(2014, 1, 1)) < 0)
                                    {
                                        frmMessage objMessSendFile = new frmMessage("0416", "3", "1", "Thông báo");
                                        objMessSendFile.ShowDialog();
                                        mskTuNgay.Focus();
                                        bRS = false;
                                        return bRS;
                                    }
                                }
                                else
                                {
                                    if (System.DateTime.Compare(dtTuNgayKiemTra, new DateTime(2011, 1, 1)) < 0)
                                    {
                                        frmMessage objMessSendFile = new frmMessage("0257", "3", "1", "Thông báo");
                                        objMessSendFile.ShowDialog();
                                        mskTuNgay.Focus();
                                        bRS = false;
                                        return bRS;
                                    }
                                } 
                                #endregion
                            }
                        }
                        else if (kieuKy.Equals("M"))
                        {
                            if (mskTuNgay.Visible && mskDenNgay.Visible)
                            {
                                DateTime dtTuNgayKiemTra = ConvertHelpers.ConvertToDateTime(mskTuNgay.Text, "dd/MM/yyyy");
                                DateTime dtDenNgayKiemTra = ConvertHelpers.ConvertToDateTime(mskDenNgay.Text, "dd/MM/yyyy");
                                // The month's range runs from its first day to the day before the
                                // next month starts. For example, month 2 of 2023 gives 01/02/2023
                                // to 28/02/2023.
                                DateTime dtTuNgayKiemTraCheck = new DateTime(ConvertHelpers.ConvertToInt(mskYear.Text, 0), ConvertHelpers.ConvertToInt(mskMonth.Text, 0), 1);
                                DateTime dtDenNgayKiemTraCheck = dtTuNgayKiemTraCheck.AddMonths(1);
                                dtDenNgayKiemTraCheck = dtDenNgayKiemTraCheck.AddDays(-1);

                                #region
                                if (System.DateTime.Compare(dtDenNgayKiemTra, dtDenNgayKiemTraCheck) > 0)
                                {
                                    frmMessage objMessSendFile = new frmMessage("0319", "3", "1", "Thông báo");
                                    objMessSendFile.ShowDialog();
                                    mskDenNgay.Focus();
                                    bRS = false;
                                    return bRS;
                                } 
                                #endregion
                                #region
                                if (System.DateTime.Compare(dtTuNgayKiemTra, dtTuNgayKiemTraCheck) < 0)
                                {
                                    frmMessage objMessSendFile = new frmMessage("0318", "3", "1", "Thông báo");
                                    objMessSendFile.ShowDialog();
                                    mskDenNgay.Focus();
                                    bRS = false;
                                    return bRS;
                                } 
                                #endregion
                            }
                        }
                    }
                    #endregion
                    #region //---------------- THỜI GIAN LẬP 01/KK-TNCN được gia hạn --------------------------------------------
                    // Compares the first day of the to date's month with the first day of the
                    // current month. If today is 15/05/2024, a to date of 31/05/2024 passes
                    // because both give 1 May. A to date of 01/06/2024 fails with message 0247.
                    if (menuID.Equals("80") || menuID.Equals("82") || menuID.Equals("03") || menuID.Equals("83") || menuID.Equals("C9") || menuID.Equals("D6") )
                    {
                        // không cho khai tờ khai //--- TT 156/2 --
                        DateTime dtt1 = new DateTime(dtDenNgay.Year, dtDenNgay.Month, 1);

                        // Ngay he thong
                        DateTime dt2 = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, 1);

                        if (System.DateTime.Compare(dt2, dtt1) < 0)
                        {
                            frmMessage objMessSendFile = new frmMessage("0247", "3", "1", "Thông báo");
                            objMessSendFile.ShowDialog();
                            mskDenNgay.Focus();
                            bRS = false;
                            return bRS;
                        }
                    }
                    #endregion

                }
                // Reaching this point means every check that applies has passed, and bRS still
                // holds true from the date conversions.
                return bRS;
            }
            catch (Exception ex)
            {
                // bRS is returned unchanged, so an exception thrown after both dates converted
                // makes the method return true.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return bRS;
            }
        } 
        #endregion
    }
}

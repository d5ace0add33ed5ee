/*
 * Fills an HTKKPeriodInfo from the period-selection controls of the frmHTKKPeriod form. The single
 * method works in two passes over the same object. First it copies each visible input box or combo
 * into its matching field and blanks the fields whose controls are hidden. It also sets the extra
 * fields tied to menuID, the visible panels and the official-or-supplementary choice. Then a
 * switch on the form field strKieuKy sets KieuKy and kyKKhai and derives the TuNgay/DenNgay range.
 * Several switch branches read Nam and Quy exactly as the first pass left them, so the two passes
 * must stay in this order. An early return or a logged exception leaves periodInfo only partly
 * updated.
 */
using System;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;
using System.Reflection;
using TAX.HTKK.Business;
using FarPoint.Win.Spread;
using System.Drawing.Text;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        #region Update value for Form
        /// <summary>
        /// Them thong tin ky ke khai
        /// </summary>
        /// <param name="periodInfo"></param>
        private void GetPeriodInfo(HTKKPeriodInfo periodInfo)
        {
            // Any exception thrown by the steps below is caught at the end and only logged. The
            // caller gets no error signal, and periodInfo keeps every field assigned before the
            // failing step.
            try
            {
                // menuID is copied first. Later branches compare both the form field menuID and
                // this copy (case "29" reads periodInfo.menuID).
                periodInfo.menuID = menuID;

                // Nam is read even when mskYear is hidden. Many switch cases below parse it as a
                // year number, so it must be set before the switch.
                periodInfo.Nam = this.mskYear.Text.Trim();
                // Each date and month field takes the trimmed text only while its control is
                // visible. A hidden control yields "", so text left in a control from another
                // layout is not copied.
                if (this.mskTuNgay.Visible)
                    periodInfo.TuNgay = this.mskTuNgay.Text.Trim();
                else periodInfo.TuNgay = "";
                if (this.mskDenNgay.Visible)
                    periodInfo.DenNgay = this.mskDenNgay.Text.Trim();
                else periodInfo.DenNgay = "";
                if (this.mskTuThang.Visible)
                    periodInfo.TuThang = this.mskTuThang.Text.Trim();
                else periodInfo.TuThang = "";
                if (this.mskDenThang.Visible)
                    periodInfo.DenThang = this.mskDenThang.Text.Trim();
                else periodInfo.DenThang = "";
                if (this.mskMonth.Visible)
                    periodInfo.Thang = this.mskMonth.Text.Trim();
                else periodInfo.Thang = "";
                // cbbQuy takes priority over cbbKy when both are visible. A visible cbbQuy with
                // nothing selected gives "1", and that first-pass Quy is what the quarter
                // arithmetic in cases "19", "27", "6" and "21" reads.
                if (this.cbbQuy.Visible)
                    periodInfo.Quy = this.cbbQuy.SelectedItem != null ? this.cbbQuy.SelectedItem.ToString() : "1";
                else
                    if (this.cbbKy.Visible)
                        periodInfo.Quy = this.cbbKy.SelectedItem.ToString();
                    else
                        periodInfo.Quy = "";
                // Ngay keeps the mskDay text untrimmed and unpadded. The day-based cases below
                // ("8", "9", "13", "18", "21", "33", "35") re-read and pad it themselves.
                if (this.mskDay.Visible)
                    periodInfo.Ngay = this.mskDay.Text.ToString();
                else
                    periodInfo.Ngay = "";

                #region Cac loai to khai dac biet
                //Ma ho so cua GCN Nha o thue
                if (this.cbMaHSDNHT_DADT.Visible)
                {
                    // MaHSDuAnDT is written only for a non-blank combo; otherwise it keeps its
                    // prior value. The pnMst block and the txtMaHSDNHT_DADT block further down can
                    // overwrite it, so among the visible, filled sources the last one assigned
                    // wins.
                    if (this.cbMaHSDNHT_DADT.Text.Trim().Length > 0)
                    {
                        periodInfo.MaHSDuAnDT = this.cbMaHSDNHT_DADT.Text.Trim();
                    }
                }
                //Ma so thue
                if (this.pnMst.Visible)
                {
                    // Wrapping menuID in "~" makes IndexOf match whole codes only. For example,
                    // menuID "O3" searches for "~O3~" and is found, while a shorter code such as
                    // "O" searches for "~O~" and is not found inside "~O1~".
                    if (@"~O1~O2~O3~O4~O5~".IndexOf("~" + menuID + "~") >= 0)
                    {
                        periodInfo.MaHSDuAnDT = this.txtMst.Text.Trim();
                    }

                    // For these two menus and the O-list above, txtMst is copied even when empty,
                    // unlike the combo and text box sources, which are copied only when non-blank.
                    if (menuID == "P6" || menuID == "P1")
                    {
                        periodInfo.MaHSDuAnDT = this.txtMst.Text.Trim();
                    }

                }
                //bo sung Loai tien
                if (this.pnLoaiTien.Visible)
                {
                    // The same "~" whole-code lookup limits the currency choice to the listed
                    // menus. For any other menu, the DonViTinh fields keep their prior values
                    // here.
                    if (@"~K2~K3~J7~E6~E7~D7~".IndexOf("~" + menuID + "~") >= 0)
                    {
                        if (cboLoaiTien.SelectedItem != null)
                        {
                            // The code comes from the bound SelectedValue and the display name
                            // from Text. Both are set only when an item is selected, so a cleared
                            // combo leaves the earlier pair intact.
                            periodInfo.DonViTinhMa = this.cboLoaiTien.SelectedValue.ToString();
                            periodInfo.DonViTinhTen = this.cboLoaiTien.Text;
                        }
                    }
                }
                #region Tờ khai 05/2/HMR ban hàng hoár tiêu dùng để hưởng miễn thuế hoàn thuế đối với hành lý của người nhập cảnh
                // The notice number and notice date are copied raw, without trimming, whenever the
                // notice panel is shown.
                if (this.pnThongBao.Visible)
                {
                    periodInfo.SoTB = txtSoTb.Text;
                    periodInfo.NgayTb = mskNgayTb.Text;
                }
                #endregion
                #region bo sung tờ khai O6
                // When visible and non-blank, this text box overrides any MaHSDuAnDT taken from
                // cbMaHSDNHT_DADT or txtMst above.
                if (this.txtMaHSDNHT_DADT.Visible)
                {
                    if (this.txtMaHSDNHT_DADT.Text.Trim().Length > 0)
                    {
                        periodInfo.MaHSDuAnDT = this.txtMaHSDNHT_DADT.Text.Trim();
                    }
                }
                #endregion
                #region Mã thu hồ trên TK C1 ấn định số thu phải nộp
                // ThuHo changes only while the checkbox is visible. It becomes "TH" when checked
                // and "" when unchecked; a hidden checkbox leaves the prior value.
                if (this.chkThuHo.Visible)
                {
                    if (this.chkThuHo.Checked)
                    {
                        periodInfo.ThuHo = "TH";
                    }
                    else periodInfo.ThuHo = "";
                }
                #endregion
                #region bổ sung loại tờ khai O6
                // TenQuyetToan is always taken from the visible combo text. MaQuyetToan is written
                // only when a bound value exists, so it may keep an older code.
                if (this.cboTruongHopQT.Visible)
                {
                    periodInfo.TenQuyetToan = this.cboTruongHopQT.Text.Trim();
                    if (this.cboTruongHopQT.SelectedValue != null)
                        periodInfo.MaQuyetToan = this.cboTruongHopQT.SelectedValue.ToString().Trim();
                }
                #endregion
                #region bo sung tờ khai K2,1,Tk bổ sung k1-5-TT80-2021
                // The supplement-creation date is kept only for a supplementary return and cleared
                // otherwise. It takes the raw masked text without trimming.
                if (this.OptBosung.Checked)
                    periodInfo.NgayLapKHBS = this.mskNgayLapKHBS.Text.ToString();
                else
                    periodInfo.NgayLapKHBS = "";
                #endregion
                #region Báo cáo thanh toán/quyết toán hợp đồng BCC
                // ComboBox.SelectedText is the highlighted part of the edit text, not the selected
                // item. Several switch cases later replace NganhNgheKinhDoanh with
                // cboNganhKD.Text.
                if (!string.IsNullOrEmpty(this.cboNganhKD.SelectedText))
                {
                    periodInfo.NganhNgheKinhDoanh = this.cboNganhKD.SelectedText;
                }
                #endregion
                #region BVMT
                // When both checkboxes are ticked, the second assignment wins and the value is
                // "KL". When neither is ticked, the field keeps its prior value. When the panel is
                // hidden, the field is cleared.
                if (this.pnQuyetToan_LienTuc.Visible)
                {
                    if (this.chkQTTungNam_HoatDongLienTuc.Checked) periodInfo.DoanhNghiepHoatDongLienTuc = "LT";
                    if (this.chkQTNamDau_KhongHoatDongLienTuc.Checked) periodInfo.DoanhNghiepHoatDongLienTuc = "KL";
                }
                else
                {
                    periodInfo.DoanhNghiepHoatDongLienTuc = string.Empty;
                }

                #endregion

                //Loai to khai chinh thuc hoac bo sung
                if (this.OptChinhthuc.Checked)
                {
                    // An official return always gets LoaiToKhai "C". Only menu "95" keeps the
                    // txtLan count as SoLan; every other menu clears it.
                    if (menuID.Equals("95")) //BCC_BC01_TM
                    {
                        periodInfo.SoLan = this.txtLan.Text;
                        periodInfo.LoaiToKhai = "C";
                    }
                    else
                    {
                        periodInfo.SoLan = "";
                        periodInfo.LoaiToKhai = "C";
                    }
                }
                else
                {
                    // A supplementary return gets LoaiToKhai "B" and the trimmed txtLan text as
                    // SoLan. The block for G4, N5, H5, O7 and P5 below replaces "B" with "T" and
                    // keeps SoLan.
                    periodInfo.SoLan = this.txtLan.Text.Trim();
                    periodInfo.LoaiToKhai = "B";
                }
                // ToChucKhaiThay
                if (chkToChucKhaiThay.Checked)
                {
                    // ToChucKhaiThay is stored as the string "1" or "0", not as a bool.
                    periodInfo.ToChucKhaiThay = "1";
                }
                else
                {
                    periodInfo.ToChucKhaiThay = "0";
                }
                #region Chuyen nhuong
                if (pnChuyenNhuong.Visible)
                {
                    // The nested conditional checks the first checkbox before the second. Both
                    // ticked gives 1, only the enterprise box gives 2, and neither gives 0. The
                    // field is written only while the panel is visible.
                    periodInfo.ToChucCNDNVonChuyenNhuong = chkToChucCaNhanChuyenNhuong.Checked ? 1 : chkDoanhNghiepChuyenNhuong.Checked ? 2 : 0;
                }
                #endregion

                #region Bổ sung TKD, TN và P5 so sánh chính thức và thay thế
                // For these five menus the type letter is recomputed after the generic rule:
                // official stays "C" and anything else becomes "T".
                if (menuID.Equals("G4") || menuID.Equals("N5") || menuID.Equals("H5") || menuID.Equals("O7") || menuID.Equals("P5"))
                {
                    if (OptChinhthuc.Checked)
                    {
                        periodInfo.LoaiToKhai = "C";
                    }
                    else
                    {
                        periodInfo.LoaiToKhai = "T";
                    }
                }
                #endregion
                #endregion
                #region Gan thong tin ky ke khai
                // An strKieuKy value with no case leaves KieuKy and kyKKhai as they were. Ranges
                // built by PadLeft concatenation always use a literal "/", while
                // ToString("dd/MM/yyyy") uses the current culture's date separator in place of
                // "/".
                switch (strKieuKy)
                {
                    //Ke khai theo nam
                    case "10":
                        // For yearly declaration, kyKKhai is just the Nam text and KieuKy is "Y".
                        periodInfo.kyKKhai = periodInfo.Nam;
                        periodInfo.KieuKy = "Y";
                        //bo sung loai to khai
                        if (menuID == "95")
                            periodInfo.SoLan = this.txtLan.Text;
                        //Bo sung ngay bat dau va ket thuc cho tk TNCN khau tru 95/KK-TNCN;
                        if (menuID == "19"
                            || menuID == "22"
                            || menuID == "95") 
                        {
                            periodInfo.kyKKhai = periodInfo.Nam;
                            // int.Parse throws on a non-numeric Nam, and the exception is logged
                            // by the outer catch. For year N, the start is 1 January N, and
                            // AddYears(1).AddDays(-1) gives 31 December N.
                            DateTime startDate = new DateTime(int.Parse(periodInfo.Nam), 1, 1);
                            DateTime endDate = startDate.AddYears(1).AddDays(-1);
                            // Day and month are padded to two digits, giving "01/01/N" and
                            // "31/12/N".
                            periodInfo.TuNgay = startDate.Day.ToString().PadLeft(2, '0') + "/" + startDate.Month.ToString().PadLeft(2, '0') + "/" + startDate.Year;
                            periodInfo.DenNgay = endDate.Day.ToString().PadLeft(2, '0') + "/" + endDate.Month.ToString().PadLeft(2, '0') + "/" + endDate.Year;
                        }

                        break;
                    //Ke khai tu thang - den thang
                    case "12":
                        // The month range is re-read untrimmed from the masked boxes even when
                        // they are hidden, overwriting the "" the first pass gave hidden boxes.
                        periodInfo.kyKKhai = periodInfo.Nam;
                        periodInfo.KieuKy = "Y";
                        periodInfo.TuThang = this.mskTuThang.Text;
                        periodInfo.DenThang = this.mskDenThang.Text;
                        break;
                    //Ke khai theo nam bao gom ca tu ngay den ngay
                    case "24":
                        // This always derives the full-year range from Nam, whatever the date
                        // boxes hold. Like case "10", a non-numeric Nam throws in int.Parse and is
                        // logged.
                        periodInfo.kyKKhai = periodInfo.Nam;
                        DateTime startDate2 = new DateTime(int.Parse(periodInfo.Nam), 1, 1);
                        DateTime endDate2 = startDate2.AddYears(1).AddDays(-1);
                        periodInfo.TuNgay = startDate2.Day.ToString().PadLeft(2, '0') + "/" + startDate2.Month.ToString().PadLeft(2, '0') + "/" + startDate2.Year;
                        periodInfo.DenNgay = endDate2.Day.ToString().PadLeft(2, '0') + "/" + endDate2.Month.ToString().PadLeft(2, '0') + "/" + endDate2.Year;
                        periodInfo.KieuKy = "Y";
                        if (menuID == "L9" || menuID == "I1" || menuID == "I2")
                        {
                            // Only these three menus get an edition count; the field is untouched
                            // for others.
                            periodInfo.LanXuatBan = txtLanXuatBan.Text.Trim();
                        }
                        break;

                    //Ke khai theo thang/quy vaf theo nam
                    case "5":
                        // With the monthly checkbox ticked, the range is the chosen month. If the
                        // year or month converts to 0, the method returns with KieuKy already "M"
                        // and the first-pass dates and kyKKhai left as they were.
                        if (this.chkTkhaiThang.Checked)
                        {
                            periodInfo.KieuKy = "M";
                            int nam = mskYear.Text.Trim().ConvertToInt(0);
                            int thang = mskMonth.Text.Trim().ConvertToInt(0);

                            if (nam == 0 || thang == 0) return;

                            DateTime startThang = new DateTime(nam, thang, 1);
                            // The month end is the first of the next month minus one day. For
                            // month 4, the first of month 5 minus a day is day 30; for month 2 of
                            // a leap year, it is day 29.
                            DateTime endThang = startThang.AddMonths(1).AddDays(-1);
                            periodInfo.TuNgay = startThang.Day.ToString().PadLeft(2, '0') + "/" + startThang.Month.ToString().PadLeft(2, '0') + "/" + startThang.Year;
                            periodInfo.DenNgay = endThang.Day.ToString().PadLeft(2, '0') + "/" + endThang.Month.ToString().PadLeft(2, '0') + "/" + endThang.Year;

                            // The month is padded, so "3" becomes "03" and kyKKhai becomes "03/N".
                            periodInfo.Thang = mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;
                        }
                        else if (this.chkTKQuy.Checked)
                        {
                            periodInfo.KieuKy = "Q";
                            // The method returns with KieuKy "Q" when no quarter is selected or
                            // the year is blank, before any range is built.
                            if (cbbQuy.SelectedItem == null || HTKKFormater.isNullString(mskYear.Text)) return;
                            periodInfo.Quy = this.cbbQuy.SelectedItem.ToString();
                            periodInfo.Nam = this.mskYear.Text.Trim();

                            periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                            int namKy = periodInfo.Nam.ConvertToInt(0);
                            int quyKy = periodInfo.Quy.ConvertToInt(0);
                            // A quarter maps to months q*3-2 through q*3. Quarter 2 gives months 4
                            // and 6, and DaysInMonth ends the range on day 30. A quarter
                            // converting to 0 gives month -2, and DateTime throws into the outer
                            // catch.
                            int thangdauquy = quyKy * 3 - 2;
                            int thangcuoiquy = quyKy * 3;

                            periodInfo.TuNgay = new DateTime(namKy, thangdauquy, 1).ToString("dd/MM/yyyy");
                            periodInfo.DenNgay = new DateTime(namKy, thangcuoiquy, System.DateTime.DaysInMonth(namKy, thangcuoiquy)).ToString("dd/MM/yyyy");
                        }
                        break;

                    // Ke khai theo thang/quy
                    case "19":
                        if (this.chkTkhaiThang.Checked)
                        {
                            periodInfo.KieuKy = "M";
                            int nam = mskYear.Text.Trim().ConvertToInt(0);
                            int thang = mskMonth.Text.Trim().ConvertToInt(0);
                            if (nam == 0 || thang == 0) return;

                            DateTime startThang = new DateTime(nam, thang, 1);
                            DateTime endThang = startThang.AddMonths(1).AddDays(-1);
                            periodInfo.TuNgay = startThang.Day.ToString().PadLeft(2, '0') + "/" + startThang.Month.ToString().PadLeft(2, '0') + "/" + startThang.Year;
                            periodInfo.DenNgay = endThang.Day.ToString().PadLeft(2, '0') + "/" + endThang.Month.ToString().PadLeft(2, '0') + "/" + endThang.Year;
                            // kyKKhai is rebuilt from the masked text, not from startThang, so a
                            // year typed with surrounding spaces is trimmed but otherwise kept as
                            // typed.
                            periodInfo.kyKKhai = this.mskMonth.Text.Trim().ToString().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                        }
                        else if (this.chkTKQuy.Checked)
                        {
                            periodInfo.KieuKy = "Q";
                            if (cbbQuy.SelectedItem == null || HTKKFormater.isNullString(mskYear.Text.Trim())) return;
                            // kyKKhai comes from the combo, but the range below uses the
                            // first-pass periodInfo.Nam and periodInfo.Quy, which this case does
                            // not refresh.
                            periodInfo.kyKKhai = cbbQuy.SelectedItem.ToString() + "/" + mskYear.Text.Trim();

                            int namKy = periodInfo.Nam.ConvertToInt(0);
                            int quyKy = periodInfo.Quy.ConvertToInt(0);
                            int thangdauquy = quyKy * 3 - 2;
                            int thangcuoiquy = quyKy * 3;

                            periodInfo.TuNgay = new DateTime(namKy, thangdauquy, 1).ToString("dd/MM/yyyy");
                            // The first day of the quarter plus three months minus one day is the
                            // quarter end. For quarter 1, the first of month 4 minus a day is the
                            // last day of month 3.
                            periodInfo.DenNgay = new DateTime(namKy, thangdauquy, 1).AddMonths(3).AddDays(-1).ToString("dd/MM/yyyy");
                        }
                        // A visible line-of-business combo overwrites the NganhNgheKinhDoanh taken
                        // from SelectedText. TieuMucHachToanVal falls back to "" when nothing is
                        // bound.
                        if (this.cboNganhKD.Visible)
                        {
                            periodInfo.NganhNgheKinhDoanh = cboNganhKD.Text;
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue != null ? this.cboNganhKD.SelectedValue.ToString() : "";
                        }
                        break;

                    // Ke khai theo thang/quy/ngay
                    case "27":
                        if (this.chkTkhaiThang.Checked)
                        {
                            periodInfo.KieuKy = "M";

                            // A year typed as "0" is replaced by the current year for the date
                            // math only; kyKKhai still uses the typed text. int.Parse throws on
                            // other non-numeric input, and the exception is logged.
                            int nam = this.mskYear.Text.Trim().Equals("0") ? DateTime.Now.Year : int.Parse(this.mskYear.Text.Trim());
                            int thang = int.Parse(mskMonth.Text.Trim());
                            DateTime startThang = new DateTime(nam, thang, 1);
                            DateTime endThang = startThang.AddMonths(1).AddDays(-1);
                            periodInfo.TuNgay = startThang.Day.ToString().PadLeft(2, '0') + "/" + startThang.Month.ToString().PadLeft(2, '0') + "/" + startThang.Year;
                            periodInfo.DenNgay = endThang.Day.ToString().PadLeft(2, '0') + "/" + endThang.Month.ToString().PadLeft(2, '0') + "/" + endThang.Year;
                            periodInfo.kyKKhai = this.mskMonth.Text.Trim().ToString().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                        }
                        else if (this.chkTKQuy.Checked)
                        {
                            periodInfo.KieuKy = "Q";
                            // With no quarter selected, kyKKhai becomes the bare "1", not a
                            // "quarter/year" pair.
                            periodInfo.kyKKhai = this.cbbQuy.SelectedItem != null ? this.cbbQuy.SelectedItem.ToString() + "/" + this.mskYear.Text.Trim() : "1";

                            int namKy = periodInfo.Nam.ConvertToInt(0);
                            int quyKy = periodInfo.Quy.ConvertToInt(0);
                            int thangdauquy = quyKy * 3 - 2;
                            int thangcuoiquy = quyKy * 3;

                            periodInfo.TuNgay = new DateTime(namKy, thangdauquy, 1).ToString("dd/MM/yyyy");
                            periodInfo.DenNgay = new DateTime(namKy, thangdauquy, 1).AddMonths(3).AddDays(-1).ToString("dd/MM/yyyy");
                        }
                        break;

                    // Ke khai theo nam bao gom ca so voi nganh kinh doanh
                    case "11":
                        // This is yearly like case "10", with the business-line code attached when
                        // cboNganhKD is shown.
                        periodInfo.kyKKhai = periodInfo.Nam;
                        periodInfo.KieuKy = "Y";
                        if (this.cboNganhKD.Visible)
                        {
                            periodInfo.NganhNgheKinhDoanh = cboNganhKD.Text;
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue != null ? this.cboNganhKD.SelectedValue.ToString() : "";
                        }
                        break;

                    // Ke khai theo tu ngay - den ngay
                    case "22":
                        // For these menus the year is the third "/" segment of the end date, so
                        // "dd/MM/yyyy" yields "yyyy". Text with fewer than two slashes throws
                        // IndexOutOfRangeException, which the outer catch logs.
                        if (menuID == "80" || menuID == "82" || menuID == "C9" || menuID == "D6")
                        {
                            periodInfo.Nam = this.mskDenNgay.Text.Trim().Split('/')[2];
                        }
                        periodInfo.kyKKhai = periodInfo.Nam;
                        periodInfo.TuNgay = this.mskTuNgay.Text;
                        periodInfo.DenNgay = this.mskDenNgay.Text;
                        // The range is copied raw from the two date boxes, and kyKKhai is the year
                        // only.
                        periodInfo.KieuKy = "D_D";
                        break;

                    // Ke khai theo nam + tu ngay - den ngay + Don vi tinh
                    case "26":
                        periodInfo.KieuKy = "Y";
                        // The converted year only gates the case: a 0 result returns before any
                        // field but KieuKy is set. The stored Nam is still the first-pass text.
                        int _nam = mskYear.Text.Trim().ConvertToInt(0);
                        if (_nam == 0) return;

                        periodInfo.TuNgay = this.mskTuNgay.Text;
                        periodInfo.DenNgay = this.mskDenNgay.Text;
                        periodInfo.kyKKhai = periodInfo.Nam;
                        // The unit name and code are taken from cboNganhKD here, overriding any
                        // pair set from cboLoaiTien earlier.
                        periodInfo.DonViTinhTen = this.cboNganhKD.Text;
                        if (this.cboNganhKD.SelectedValue != null) periodInfo.DonViTinhMa = this.cboNganhKD.SelectedValue.ToString();
                        break;

                    // Ke khai tu thang - den thang(trong nam)
                    case "25":
                        // The month range is within one year, so kyKKhai is the Nam text and both
                        // month boxes are copied raw.
                        periodInfo.kyKKhai = periodInfo.Nam;
                        periodInfo.TuThang = this.mskTuThang.Text;
                        periodInfo.DenThang = this.mskDenThang.Text;
                        periodInfo.KieuKy = "Y";
                        break;

                    // Ke khai tu thang - den thang (ngoai nam)
                    case "39":
                        // mskTuThang is split on "/": segment 0 is the month or quarter and
                        // segment 1 the year. kyKKhai is the whole from-text, and Nam is its year
                        // segment.
                        periodInfo.TuThang = this.mskTuThang.Text;
                        periodInfo.DenThang = this.mskDenThang.Text;
                        periodInfo.kyKKhai = this.mskTuThang.Text;
                        periodInfo.Nam = this.mskTuThang.Text.Split('/')[1];
                        // chkTuQuyDenQuy switches segment 0 from a month into a quarter number,
                        // with KieuKy "Q" in place of "M".
                        if (chkTuQuyDenQuy.Checked)
                        {
                            periodInfo.KieuKy = "Q";
                            periodInfo.Quy = this.mskTuThang.Text.Split('/')[0];
                        }
                        else
                        {
                            periodInfo.KieuKy = "M";
                            periodInfo.Thang = this.mskTuThang.Text.Split('/')[0];
                        }

                        //thêm báo cáo tiêu thụ đặc biệt mặt hàng bia của nhà sản xuất
                        if (cboNganhKD.Visible)
                        {
                            periodInfo.NganhNgheKinhDoanh = cboNganhKD.Text;
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue != null ? this.cboNganhKD.SelectedValue.ToString() : "";
                        }
                        break;

                    // Ke khai tu thang - den thang voi kieu ky
                    case "43":
                        // Unlike case "39", kyKKhai and the month or quarter number come from the
                        // to-box, while Nam still comes from the from-box year segment.
                        periodInfo.TuThang = this.mskTuThang.Text;
                        periodInfo.DenThang = this.mskDenThang.Text;
                        periodInfo.kyKKhai = this.mskDenThang.Text;
                        periodInfo.Nam = this.mskTuThang.Text.Split('/')[1];
                        // sKieuKy is declared in this switch section and is also visible to case
                        // "44", which assigns it before use. Codes "1" and "4" give monthly, "2"
                        // and "3" give quarterly, and any other code leaves KieuKy unchanged.
                        string sKieuKy = this.cboKieuKy.SelectedValue.ToString();
                        periodInfo.KieuKyHoanThue = sKieuKy;
                        if (sKieuKy.Equals("1"))
                        {
                            periodInfo.KieuKy = "M";
                            periodInfo.Thang = this.mskDenThang.Text.Split('/')[0];
                        }
                        else if (sKieuKy.Equals("2"))
                        {
                            periodInfo.KieuKy = "Q";
                            periodInfo.Quy = this.mskDenThang.Text.Split('/')[0];
                        }
                        else if (sKieuKy.Equals("3"))
                        {
                            periodInfo.KieuKy = "Q";
                            periodInfo.Quy = this.mskDenThang.Text.Split('/')[0];
                        }
                        else if (sKieuKy.Equals("4"))
                        {
                            periodInfo.KieuKy = "M";
                            periodInfo.Thang = this.mskDenThang.Text.Split('/')[0];
                        }
                        //thêm báo cáo tiêu thụ đặc biệt mặt hàng bia của nhà sản xuất
                        if (cboNganhKD.Visible)
                        {
                            periodInfo.NganhNgheKinhDoanh = cboNganhKD.Text;
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue != null ? this.cboNganhKD.SelectedValue.ToString() : "";
                        }

                        break;

                    // Ke khai hoan thue
                    case "44":
                        // These four fields are cleared first. With no kind selected, they stay
                        // empty and KieuKy keeps its prior value; kyKKhai stays "" on every path
                        // through this case.
                        periodInfo.TuNam = "";
                        periodInfo.DenNam = "";
                        periodInfo.kyKKhai = "";
                        periodInfo.Nam = "";

                        if (cboKieuKy != null && cboKieuKy.SelectedValue != null)
                        {
                            sKieuKy = this.cboKieuKy.SelectedValue.ToString();
                            periodInfo.KieuKyHoanThue = sKieuKy;

                            // Kind "5" also changes the UI: both month boxes get a four-digit mask
                            // and year labels, so later reads of these boxes expect years. Nam
                            // takes the to-year.
                            if (sKieuKy.Equals("5"))
                            {
                                periodInfo.KieuKy = "Y";
                                this.mskTuThang.Mask = "0000";
                                this.mskDenThang.Mask = "0000";
                                periodInfo.TuNam = this.mskTuThang.Text;
                                periodInfo.DenNam = this.mskDenThang.Text;
                                this.lblTuThang.Text = "Từ năm";
                                this.lblDenThang.Text = "Đến năm";

                                periodInfo.Nam = this.mskDenThang.Text;
                            }

                            // Kind "6" takes the single occurrence date from mskNgayPS into Ngay.
                            if (sKieuKy.Equals("6"))
                            {
                                periodInfo.KieuKy = "D_D";
                                periodInfo.Ngay = this.mskNgayPS.Text;
                            }

                            // This chain mirrors case "43"; kinds "5" and "6" pass through it
                            // without change.
                            if (sKieuKy.Equals("1"))
                            {
                                periodInfo.KieuKy = "M";
                                periodInfo.Thang = this.mskDenThang.Text.Split('/')[0];
                            }
                            else if (sKieuKy.Equals("2"))
                            {
                                periodInfo.KieuKy = "Q";
                                periodInfo.Quy = this.mskDenThang.Text.Split('/')[0];
                            }
                            else if (sKieuKy.Equals("3"))
                            {
                                periodInfo.KieuKy = "Q";
                                periodInfo.Quy = this.mskDenThang.Text.Split('/')[0];
                            }
                            else if (sKieuKy.Equals("4"))
                            {
                                periodInfo.KieuKy = "M";
                                periodInfo.Thang = this.mskDenThang.Text.Split('/')[0];
                            }

                            //thêm báo cáo tiêu thụ đặc biệt mặt hàng bia của nhà sản xuất
                            if (cboNganhKD.Visible)
                            {
                                periodInfo.NganhNgheKinhDoanh = cboNganhKD.Text;
                                periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue != null ? this.cboNganhKD.SelectedValue.ToString() : "";
                            }
                        }
                        break;

                    // Ke khai tu thang/ quy theo nam
                    case "6":
                        if (this.chkTkhaiThang.Checked)
                        {
                            // The monthly path matches case "5" except that Thang and Nam are not
                            // refreshed from the boxes; only kyKKhai gets the padded month.
                            periodInfo.KieuKy = "M";
                            int nam = mskYear.Text.Trim().ConvertToInt(0);
                            int thang = mskMonth.Text.Trim().ConvertToInt(0);
                            if (nam == 0 || thang == 0) return;

                            DateTime startThang = new DateTime(nam, thang, 1);
                            DateTime endThang = startThang.AddMonths(1).AddDays(-1);

                            periodInfo.TuNgay = startThang.Day.ToString().PadLeft(2, '0') + "/" + startThang.Month.ToString().PadLeft(2, '0') + "/" + startThang.Year;
                            periodInfo.DenNgay = endThang.Day.ToString().PadLeft(2, '0') + "/" + endThang.Month.ToString().PadLeft(2, '0') + "/" + endThang.Year;

                            periodInfo.kyKKhai = this.mskMonth.Text.Trim().ToString().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                        }
                        else if (this.chkTKQuy.Checked)
                        {
                            periodInfo.KieuKy = "Q";

                            int namKy = periodInfo.Nam.ConvertToInt(0);
                            int quyKy = periodInfo.Quy.ConvertToInt(0);
                            int thangdauquy = quyKy * 3 - 2;
                            int thangcuoiquy = quyKy * 3;

                            // Menu "96" keeps the first-pass TuNgay/DenNgay from the date boxes in
                            // place of the derived quarter range.
                            if (menuID != "96")
                            {
                                periodInfo.TuNgay = new DateTime(namKy, thangdauquy, 1).ToString("dd/MM/yyyy");
                                periodInfo.DenNgay = new DateTime(namKy, thangdauquy, 1).AddMonths(3).AddDays(-1).ToString("dd/MM/yyyy");
                            }
                            // kyKKhai reads the selected quarter directly, with no "1" fallback as
                            // in the first pass.
                            periodInfo.kyKKhai = this.cbbQuy.SelectedItem.ToString() + "/" + this.mskYear.Text.Trim();
                        }
                        break;

                    // Ke khai theo ngay/ thang/ nam
                    case "8":
                        // A single-day declaration sets the range to one day. Day "5", month "3"
                        // and year N give "05/03/N" for kyKKhai, TuNgay and DenNgay, and
                        // ToKhaiPhatSinh is marked 1.
                        periodInfo.KieuKy = "D";
                        periodInfo.Ngay = this.mskDay.Text.Trim().PadLeft(2, '0');
                        periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        periodInfo.kyKKhai = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                        periodInfo.TuNgay = periodInfo.kyKKhai;
                        periodInfo.DenNgay = periodInfo.kyKKhai;
                        periodInfo.ToKhaiPhatSinh = 1;
                        if (menuID == "47" || menuID == "K7")
                        {
                            periodInfo.CTDC = this.cbxCTDC.Checked;
                            periodInfo.LNDC = this.cbxLNDC.Checked;
                            // NgayChiaCTLN joins the raw unpadded texts, so day "5" month "3"
                            // gives "5/3/N", unlike kyKKhai.
                            periodInfo.NgayChiaCTLN = this.mskDay.Text + "/" + this.mskMonth.Text + "/" + this.mskYear.Text;
                        }
                        if (cboNganhKD.Visible)
                        {
                            periodInfo.NganhNgheKinhDoanh = cboNganhKD.Text;
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue != null ? this.cboNganhKD.SelectedValue.ToString() : "";
                        }
                        if (menuID == "P1" || menuID == "P6")
                        {
                            // For these menus the edition box feeds both LanXuatBan and SoLan,
                            // replacing the SoLan chosen from txtLan.
                            periodInfo.LanXuatBan = this.txtLanXuatBan.Text.Trim();
                            periodInfo.SoLan = this.txtLanXuatBan.Text.Trim();
                        }
                        break;

                    // Ke khai theo ngay/ thang/ nam + mau so 06/MU theo ND 68 - NHTM
                    case "13":
                        // chkTKLanPS selects a single-day declaration; otherwise the case is
                        // yearly.
                        if (chkTKLanPS.Checked)
                        {
                            periodInfo.KieuKy = "D";
                            periodInfo.Ngay = this.mskDay.Text.Trim().PadLeft(2, '0');
                            periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                            periodInfo.TuNgay = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                            periodInfo.DenNgay = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                            periodInfo.ToKhaiPhatSinh = 1;
                        }
                        else
                        {
                            if (menuID != "T5")
                            {
                                periodInfo.KieuKy = "Y";
                                // The chained assignment leaves Nam as it was and copies it to
                                // kyKKhai. The range is literal text around Nam, so a non-numeric
                                // year is not rejected here.
                                periodInfo.kyKKhai = periodInfo.Nam = periodInfo.Nam;
                                periodInfo.TuNgay = "01/01/" + periodInfo.Nam;
                                periodInfo.DenNgay = "31/12/" + periodInfo.Nam;
                            }
                            else
                            {
                                // For T5 only kyKKhai is set from the year box, and the first-pass
                                // TuNgay/DenNgay stay.
                                periodInfo.KieuKy = "Y";
                                periodInfo.kyKKhai = this.mskYear.Text.Trim();
                            }

                        }
                        break;

                    // Ke khai theo ngay/ thang/ nam + TK theo thang
                    case "18":
                        // The single-day branch has priority. When neither it nor the monthly box
                        // is ticked, KieuKy and the range keep their prior values.
                        if (chkTKLanPS.Checked)
                        {
                            periodInfo.KieuKy = "D";
                            periodInfo.TuNgay = this.mskDay.Text.Trim().PadLeft(2, '0') + "/" + this.mskMonth.Text.Trim().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                            periodInfo.DenNgay = this.mskDay.Text.Trim().PadLeft(2, '0') + "/" + this.mskMonth.Text.Trim().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                            periodInfo.Ngay = this.mskDay.Text.Trim().PadLeft(2, '0');
                            periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                        }
                        else
                            if (chkTkhaiThang.Checked)
                            {
                                periodInfo.KieuKy = "M";
                                int nam = mskYear.Text.Trim().ConvertToInt(0);
                                int thang = mskMonth.Text.Trim().ConvertToInt(0);
                                if (nam == 0 || thang == 0) return;

                                DateTime startThang = new DateTime(nam, thang, 1);
                                DateTime endThang = startThang.AddMonths(1).AddDays(-1);
                                periodInfo.TuNgay = startThang.Day.ToString().PadLeft(2, '0') + "/" + startThang.Month.ToString().PadLeft(2, '0') + "/" + startThang.Year;
                                periodInfo.DenNgay = endThang.Day.ToString().PadLeft(2, '0') + "/" + endThang.Month.ToString().PadLeft(2, '0') + "/" + endThang.Year;

                                periodInfo.Thang = mskMonth.Text.Trim().PadLeft(2, '0');
                                periodInfo.Nam = mskYear.Text.Trim();
                                periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;
                            }
                        // The edition count for G3 is read in either branch.
                        if (menuID == "G3")/*mẫu 01-1/TMDT/DK lần phát sinh*/
                        {
                            periodInfo.LanXuatBan = this.txtLanXuatBan.Text.Trim(); ;
                        }
                        break;

                    // Ke khai theo ngay/ thang/ nam + TK theo thang
                    case "21":
                        // Same as case "18", with a quarterly branch added below.
                        if (chkTKLanPS.Checked)
                        {
                            periodInfo.KieuKy = "D";
                            periodInfo.TuNgay = this.mskDay.Text.Trim().PadLeft(2, '0') + "/" + this.mskMonth.Text.Trim().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                            periodInfo.DenNgay = this.mskDay.Text.Trim().PadLeft(2, '0') + "/" + this.mskMonth.Text.Trim().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                            periodInfo.Ngay = this.mskDay.Text.Trim().PadLeft(2, '0');
                            periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                        }
                        else
                            if (chkTkhaiThang.Checked)
                            {
                                periodInfo.KieuKy = "M";
                                int nam = mskYear.Text.Trim().ConvertToInt(0);
                                int thang = mskMonth.Text.Trim().ConvertToInt(0);
                                if (nam == 0 || thang == 0) return;

                                DateTime startThang = new DateTime(nam, thang, 1);
                                DateTime endThang = startThang.AddMonths(1).AddDays(-1);
                                periodInfo.TuNgay = startThang.Day.ToString().PadLeft(2, '0') + "/" + startThang.Month.ToString().PadLeft(2, '0') + "/" + startThang.Year;
                                periodInfo.DenNgay = endThang.Day.ToString().PadLeft(2, '0') + "/" + endThang.Month.ToString().PadLeft(2, '0') + "/" + endThang.Year;

                                periodInfo.Thang = mskMonth.Text.Trim().PadLeft(2, '0');
                                periodInfo.Nam = mskYear.Text.Trim();
                                periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;
                            }
                            else if (chkTKQuy.Checked)
                            {
                                periodInfo.KieuKy = "Q";

                                int namKy = periodInfo.Nam.ConvertToInt(0);
                                int quyKy = periodInfo.Quy.ConvertToInt(0);
                                int thangdauquy = quyKy * 3 - 2;
                                // The end month is start plus 2, the same as q*3. The range uses
                                // the first-pass Quy and Nam; the lines after re-read them from
                                // the controls for kyKKhai.
                                int thangcuoiquy = thangdauquy + 2;

                                periodInfo.TuNgay = new DateTime(namKy, thangdauquy, 1).ToString("dd/MM/yyyy");
                                periodInfo.DenNgay = new DateTime(namKy, thangcuoiquy, System.DateTime.DaysInMonth(namKy, thangcuoiquy)).ToString("dd/MM/yyyy");

                                periodInfo.Quy = this.cbbQuy.SelectedItem.ToString();
                                periodInfo.Nam = this.mskYear.Text.Trim();

                                periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                            }
                        break;
                    case "14":
                        periodInfo.KieuKy = "Q";
                        // The quarter is read without a null check. Dates are built only when the
                        // year text is non-empty; a year converting to 0 makes DateTime throw into
                        // the outer catch.
                        periodInfo.Quy = this.cbbQuy.SelectedItem.ToString();
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        int thangdau = ConvertHelpers.ConvertToInt(periodInfo.Quy, 0) * 3 - 2;
                        int thangcuoi = thangdau + 2;

                        if (!string.IsNullOrEmpty(periodInfo.Nam))
                        {
                            periodInfo.TuNgay = new DateTime(ConvertHelpers.ConvertToInt(periodInfo.Nam, 0), thangdau, 1).ToString("dd/MM/yyyy");
                            periodInfo.DenNgay = new DateTime(ConvertHelpers.ConvertToInt(periodInfo.Nam, 0), thangcuoi, System.DateTime.DaysInMonth(ConvertHelpers.ConvertToInt(periodInfo.Nam, 0), thangcuoi)).ToString("dd/MM/yyyy");
                        }

                        periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;

                        // The business-line code is taken straight from SelectedValue while the
                        // combo is visible.
                        if (this.cboNganhKD.Visible)
                        {
                            periodInfo.NganhNgheKinhDoanh = this.cboNganhKD.Text;
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue.ToString();
                        }
                        break;
                    case "17":
                        periodInfo.KieuKy = "M";
                        periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;

                        // Despite their names, thangbatdau holds the month and thangketthuc holds
                        // the year, matching DateTime(year, month, day). Month 2 of a leap year
                        // ends on day 29.
                        int thangbatdau = ConvertHelpers.ConvertToInt(periodInfo.Thang, 0);
                        int thangketthuc = ConvertHelpers.ConvertToInt(periodInfo.Nam, 0);

                        periodInfo.TuNgay = new DateTime(thangketthuc, thangbatdau, 1).ToString("dd/MM/yyyy");
                        periodInfo.DenNgay = new DateTime(thangketthuc, thangbatdau, System.DateTime.DaysInMonth(thangketthuc, thangbatdau)).ToString("dd/MM/yyyy");
                        break;
                    case "9":
                        // chkTKhaiLanXB selects a single-day declaration. J8 and J7 skip the
                        // edition count.
                        if (chkTKhaiLanXB.Checked)
                        {
                            periodInfo.KieuKy = "D";
                            if (menuID != "J8" && menuID != "J7")
                            {
                                periodInfo.LanXuatBan = this.txtLanXuatBan.Text.Trim();
                            }
                            periodInfo.Ngay = this.mskDay.Text.Trim().PadLeft(2, '0');
                            periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                            periodInfo.TuNgay = periodInfo.kyKKhai;
                            periodInfo.DenNgay = periodInfo.kyKKhai;
                        }
                        else
                        {

                            if (chkTkhaiThang.Checked)
                            {
                                periodInfo.KieuKy = "M";
                                // This monthly branch does not pad Thang, so month "3" gives
                                // kyKKhai "3/N" where case "17" gives "03/N".
                                periodInfo.Thang = mskMonth.Text.Trim();
                                periodInfo.Nam = mskYear.Text.Trim();
                                periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;

                                int thangbatdau1 = ConvertHelpers.ConvertToInt(periodInfo.Thang, 0);
                                int thangketthuc1 = ConvertHelpers.ConvertToInt(periodInfo.Nam, 0);

                                periodInfo.TuNgay = new DateTime(thangketthuc1, thangbatdau1, 1).ToString("dd/MM/yyyy");
                                periodInfo.DenNgay = new DateTime(thangketthuc1, thangbatdau1, System.DateTime.DaysInMonth(thangketthuc1, thangbatdau1)).ToString("dd/MM/yyyy");
                            }
                        }
                        // The business line is filled whenever an item is selected, regardless of
                        // visibility.
                        if (cboNganhKD.SelectedItem != null)
                        {
                            periodInfo.NganhNgheKinhDoanh = cboNganhKD.Text;
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue.ToString();
                        }
                        break;
                    // Ke khai theo Quy/Nam, TT(*)
                    case "28":
                        // ckNam picks yearly; otherwise quarterly. With no quarter selected,
                        // kyKKhai is String.Empty. Both branches copy the month boxes and the
                        // business line.
                        if (this.ckNam.Checked)
                        {
                            periodInfo.kyKKhai = this.mskYear.Text.Trim();
                            periodInfo.TuThang = this.mskTuThang.Text;
                            periodInfo.DenThang = this.mskDenThang.Text;
                            periodInfo.KieuKy = "Y";
                            periodInfo.NganhNgheKinhDoanh = cboNganhKD.Text;
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue.ToString();
                        }
                        else
                        {
                            periodInfo.kyKKhai = cbbQuy.SelectedItem != null ? cbbQuy.SelectedItem.ToString() + "/" + this.mskYear.Text.Trim() : String.Empty;
                            periodInfo.TuThang = this.mskTuThang.Text;
                            periodInfo.DenThang = this.mskDenThang.Text;
                            periodInfo.KieuKy = "Q";

                            periodInfo.NganhNgheKinhDoanh = cboNganhKD.Text;
                            periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue.ToString();
                        }

                        break;
                    case "30":
                        periodInfo.KieuKy = "Q";
                        // The quarter is normalized through ConvertToInt(0) and back to a string
                        // before kyKKhai is built.
                        periodInfo.Quy = this.cbbQuy.SelectedItem.ToString().ConvertToInt(0).ToString();
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;

                        int namKy1 = periodInfo.Nam.ConvertToInt(0);
                        int quyKy1 = periodInfo.Quy.ConvertToInt(0);
                        if (mskTuThang.Visible && mskDenThang.Visible)
                        {
                            // When the month boxes are shown, TuNgay is "01/" plus the from-month
                            // text. DenNgay is the day count of the to-month, in the year from
                            // Nam, followed by the to-month text; month ends are 28–31, so the day
                            // always has two digits.
                            periodInfo.TuNgay = "01/" + this.mskTuThang.Text;
                            periodInfo.DenNgay = System.DateTime.DaysInMonth(periodInfo.Nam.ConvertToInt(0), this.mskDenThang.Text.Split('/')[0].ToString().ConvertToInt(0)) + "/" + this.mskDenThang.Text;

                            periodInfo.TuThang = this.mskTuThang.Text;
                            periodInfo.DenThang = this.mskDenThang.Text;
                        }
                        else
                        {
                            // Otherwise everything is derived from the quarter. Quarter 3 gives
                            // TuNgay 01/07, DenNgay 30/09, TuThang "07/N" and DenThang "09/N".
                            periodInfo.TuNgay = new DateTime(namKy1, quyKy1 * 3 - 2, 1).ToString("dd/MM/yyyy");
                            periodInfo.DenNgay = new DateTime(namKy1, quyKy1 * 3, System.DateTime.DaysInMonth(namKy1, quyKy1 * 3)).ToString("dd/MM/yyyy");

                            periodInfo.TuThang = new DateTime(namKy1, quyKy1 * 3 - 2, 1).ToString("MM/yyyy");
                            periodInfo.DenThang = new DateTime(namKy1, quyKy1 * 3, System.DateTime.DaysInMonth(namKy1, quyKy1 * 3)).ToString("MM/yyyy");
                        }
                        break;
                    //Bao cao trine do - kieu ky theo thang
                    case "31":
                        if (chkTkhaiThang.Checked)
                        {
                            periodInfo.KieuKy = "M";
                            periodInfo.Thang = this.mskMonth.Text.Trim().ToString().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim().ToString();
                            periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;

                            periodInfo.TuNgay = "01/" + periodInfo.Thang + "/" + periodInfo.Nam;

                            int thangketthuc2 = ConvertHelpers.ConvertToInt(periodInfo.Thang, 0);
                            // A year converting to 0 is replaced by the current year only for the
                            // month-end calculation; Nam and kyKKhai keep the typed text.
                            int namketthuc = ConvertHelpers.ConvertToInt(periodInfo.Nam, 0) == 0 ? DateTime.Now.Year : ConvertHelpers.ConvertToInt(periodInfo.Nam, 0);

                            periodInfo.DenNgay = new DateTime(namketthuc, thangketthuc2, System.DateTime.DaysInMonth(namketthuc, thangketthuc2)).ToString("dd/MM/yyyy");
                        }
                        else if (chkTKQuy.Checked)
                        {
                            periodInfo.KieuKy = "Q";
                            // With no quarter selected, "1" is used, matching the first-pass
                            // fallback.
                            periodInfo.Quy = this.cbbQuy.SelectedItem != null ? this.cbbQuy.SelectedItem.ToString() : "1";
                            periodInfo.Nam = this.mskYear.Text.Trim();

                            periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;

                            int namKy2 = periodInfo.Nam.ConvertToInt(0);
                            int quyKy2 = periodInfo.Quy.ConvertToInt(0);

                            periodInfo.TuNgay = new DateTime(namKy2, quyKy2 * 3 - 2, 1).ToString("dd/MM/yyyy");
                            periodInfo.DenNgay = new DateTime(namKy2, quyKy2 * 3, System.DateTime.DaysInMonth(namKy2, quyKy2 * 3)).ToString("dd/MM/yyyy");

                            // Menus 32 and 34 keep their first-pass month-range values.
                            if (menuID != "32" && menuID != "34")
                            {
                                periodInfo.TuThang = new DateTime(namKy2, quyKy2 * 3 - 2, 1).ToString("MM/yyyy");
                                periodInfo.DenThang = new DateTime(namKy2, quyKy2 * 3, System.DateTime.DaysInMonth(namKy2, quyKy2 * 3)).ToString("MM/yyyy");
                            }
                        }
                        break;

                    // ke khai theo quy
                    case "32":
                        // A quarter declaration whose range is copied from the date boxes, not
                        // derived from the quarter.
                        periodInfo.KieuKy = "Q";
                        periodInfo.Quy = this.cbbQuy.SelectedItem.ToString();
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                        periodInfo.TuNgay = mskTuNgay.Text.Trim();
                        periodInfo.DenNgay = mskDenNgay.Text.Trim();

                        break;
                    //Bao cao trine do - kieu ky theo ngay
                    case "33":
                        if (chkTkhaiThang.Checked)
                        {
                            periodInfo.KieuKy = "M";
                            periodInfo.Thang = this.mskMonth.Text.Trim().ToString().PadLeft(2, '0');
                            // A year of "0" becomes "1900", so DaysInMonth gets a valid year. The
                            // end day is padded, giving for example "30/04/1900" for month 4.
                            periodInfo.Nam = this.mskYear.Text.Trim().ToString() == "0" ? "1900" : this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;
                            periodInfo.TuNgay = "01/" + periodInfo.kyKKhai;
                            periodInfo.DenNgay = System.DateTime.DaysInMonth(
                                periodInfo.Nam.ConvertToInt(0),
                                periodInfo.Thang.ConvertToInt(0)).ToString().PadLeft(2, '0') + "/" + periodInfo.kyKKhai;
                        }
                        else
                        {
                            periodInfo.KieuKy = "D";
                            periodInfo.Ngay = mskDay.Text.Trim().PadLeft(2, '0');
                            periodInfo.Thang = mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                            periodInfo.TuNgay = periodInfo.kyKKhai;
                            periodInfo.DenNgay = periodInfo.kyKKhai;
                        }

                        // The business line is read after both branches, so it applies to monthly
                        // and single-day declarations alike.
                        periodInfo.NganhNgheKinhDoanh = cboNganhKD.Text;
                        periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue.ToString();
                        break;
                    //K2/BGDL ke khai theo thang va quy.
                    case "20":
                        if (chkTkhaiThang.Checked)
                        {
                            periodInfo.KieuKy = "M";
                            periodInfo.Thang = this.mskMonth.Text.Trim().ToString().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim().ToString();
                            periodInfo.kyKKhai = periodInfo.Thang + "/" + periodInfo.Nam;
                            periodInfo.TuNgay = mskTuNgay.Text.Trim();
                            periodInfo.DenNgay = mskDenNgay.Text.Trim();
                            if (menuID == "M4")
                            {
                                periodInfo.LanXuatBan = this.txtLanXuatBan.Text.Trim();
                            }
                        }
                        else
                        {
                            // The quarterly branch builds kyKKhai from the first-pass Quy, while
                            // the range comes from the date boxes and Ngay/Thang are also filled.
                            periodInfo.KieuKy = "Q";
                            periodInfo.Ngay = mskDay.Text.Trim().PadLeft(2, '0');
                            periodInfo.Thang = mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = mskYear.Text.Trim();
                            periodInfo.TuNgay = mskTuNgay.Text.Trim();
                            periodInfo.DenNgay = mskDenNgay.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                            if (menuID == "M4")
                            {
                                periodInfo.LanXuatBan = this.txtLanXuatBan.Text.Trim();
                            }
                        }
                        break;
                    //26/GTGT
                    case "34":
                        // Yearly, with the month range and business line from the controls.
                        periodInfo.KieuKy = "Y";
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        periodInfo.TuThang = this.mskTuThang.Text.Trim();
                        periodInfo.DenThang = this.mskDenThang.Text.Trim();
                        periodInfo.kyKKhai = this.mskYear.Text.Trim();

                        periodInfo.NganhNgheKinhDoanh = cboNganhKD.Text;
                        periodInfo.TieuMucHachToanVal = this.cboNganhKD.SelectedValue.ToString();
                        break;
                    //Ke khai theo nam
                    case "36":
                        periodInfo.KieuKy = "Y";
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        periodInfo.kyKKhai = this.mskYear.Text.Trim();
                        // Only menu "63" gets the explicit 01/01–31/12 range; the other menus keep
                        // their first-pass dates.
                        if (menuID == "63")
                        {
                            periodInfo.TuNgay = new DateTime(periodInfo.Nam.ConvertToInt(0), 1, 1).ToString("dd/MM/yyyy");
                            periodInfo.DenNgay = new DateTime(periodInfo.Nam.ConvertToInt(0), 12, 31).ToString("dd/MM/yyyy");
                        }
                        break;

                    // Ke khai theo ngay/thang/nam /so lan phat sinh giao dich
                    case "0":
                        // LoaiToKhai is forced to "C", overriding the "B" or "T" set earlier. The
                        // single-day range and kyKKhai are today's date, assigned in one chain.
                        periodInfo.LoaiToKhai = "C";
                        periodInfo.KieuKy = "D";
                        periodInfo.Ngay = DateTime.Now.Day.ToString().PadLeft(2, '0');
                        periodInfo.Thang = DateTime.Now.Month.ToString().PadLeft(2, '0');
                        periodInfo.Nam = DateTime.Now.Year.ToString();
                        periodInfo.TuNgay = periodInfo.DenNgay = periodInfo.kyKKhai = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                        // For these menus the period turns quarterly: cbbQuy.Text gives Quy, and
                        // the range joins the raw day, month and year texts. kyKKhai keeps today's
                        // date.
                        if (menuID == "10" || menuID == "67")
                        {
                            periodInfo.KieuKy = "Q";
                            periodInfo.Quy = cbbQuy.Text.Trim();
                            periodInfo.Nam = mskYear.Text.Trim();
                            periodInfo.TuNgay = mskDay.Text + "/" + mskMonth.Text + "/" + mskYear.Text;
                            periodInfo.DenNgay = mskDay.Text + "/" + mskMonth.Text + "/" + mskYear.Text;
                        }
                        break;
                    //bổ sung tờ khai cho TT 80
                    // ke khai tháng/quy + ngày + năm
                    case "35":
                        // Priority is single day, then monthly, then quarterly, then yearly. Each
                        // branch returns early when any of its inputs is blank, before KieuKy is
                        // set.
                        if (chkTKLanPS.Checked)
                        {
                            if (HTKKFormater.isNullString(mskDay.Text)
                                || HTKKFormater.isNullString(mskMonth.Text)
                                || HTKKFormater.isNullString(mskYear.Text)) return;
                            periodInfo.KieuKy = "D";
                            periodInfo.TuNgay = this.mskDay.Text.Trim().PadLeft(2, '0') + "/" + this.mskMonth.Text.Trim().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                            periodInfo.DenNgay = this.mskDay.Text.Trim().PadLeft(2, '0') + "/" + this.mskMonth.Text.Trim().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                            periodInfo.Ngay = this.mskDay.Text.Trim().PadLeft(2, '0');
                            periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam;
                        }
                        else if (chkTkhaiThang.Checked)
                        {
                            if (HTKKFormater.isNullString(this.mskMonth.Text)
                                || HTKKFormater.isNullString(mskYear.Text)) return;
                            periodInfo.KieuKy = "M";
                            periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = this.mskMonth.Text.Trim().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                            periodInfo.TuNgay = "01/" + periodInfo.kyKKhai;
                            // The month end is the padded day count before kyKKhai, so month 11
                            // gives "30/11/N".
                            periodInfo.DenNgay = System.DateTime.DaysInMonth(
                                                    periodInfo.Nam.ConvertToInt(0),
                                                    periodInfo.Thang.ConvertToInt(0)).ToString().PadLeft(2, '0') + "/" + periodInfo.kyKKhai;
                        }
                        else if (chkTKQuy.Checked)
                        {
                            if (HTKKFormater.isNullString(this.cbbQuy.Text)
                                || HTKKFormater.isNullString(mskYear.Text)) return;
                            periodInfo.KieuKy = "Q";
                            periodInfo.Quy = this.cbbQuy.SelectedItem.ToString();
                            periodInfo.Nam = this.mskYear.Text.Trim();

                            periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                            int namKy = periodInfo.Nam.ConvertToInt(0);
                            int quyKy = periodInfo.Quy.ConvertToInt(0);

                            periodInfo.TuNgay = new DateTime(namKy, quyKy * 3 - 2, 1).ToString("dd/MM/yyyy");
                            periodInfo.DenNgay = new DateTime(namKy, quyKy * 3, System.DateTime.DaysInMonth(namKy, quyKy * 3)).ToString("dd/MM/yyyy");
                        }
                        else if (ckNam.Checked)
                        {
                            if (HTKKFormater.isNullString(mskYear.Text) || HTKKFormater.isNullString(mskTuThang.Text) || HTKKFormater.isNullString(mskDenThang.Text)) return;
                            periodInfo.KieuKy = "Y";
                            periodInfo.Nam = mskYear.Text.Trim();
                            periodInfo.kyKKhai = mskYear.Text.Trim();
                            periodInfo.TuThang = mskTuThang.Text; 
                            periodInfo.DenThang = mskDenThang.Text;
                        }
                        break;
                    //bổ sung 01_ĐNCƠ
                    // Ke khai tu ngay - den ngay - thang
                    case "42":
                        // chkTKKy takes a from-to range with KieuKy "D_D", and kyKKhai is the
                        // start date.
                        if (chkTKKy.Checked)
                        {
                            periodInfo.KieuKy = "D_D";
                            periodInfo.TuNgay = this.mskTuNgay.Text.Trim();
                            periodInfo.DenNgay = this.mskDenNgay.Text.Trim();
                            // The guard strips "/" and "_" so an unfilled mask counts as blank.
                            // Removing the slashes turns "dd/MM/yyyy" into "ddMMyyyy", and
                            // Substring(4, 4) takes the year.
                            periodInfo.kyKKhai = periodInfo.TuNgay;
                            //chỉnh biểu 01/ĐKTĐ
                            if (!HTKKFormater.isNullString(this.mskTuNgay.Text.Trim().Replace("/", "").Replace("_", "")))
                                periodInfo.Nam = this.mskTuNgay.Text.Trim().Replace("/", "").Substring(4, 4);
                        }
                        else
                            if (chkTkhaiThang.Checked)
                            {
                                if (HTKKFormater.isNullString(mskMonth.Text)
                                    || HTKKFormater.isNullString(mskYear.Text)) return;
                                periodInfo.KieuKy = "M";
                                periodInfo.Thang = this.mskMonth.Text.Trim().PadLeft(2, '0');
                                periodInfo.Nam = this.mskYear.Text.Trim();
                                periodInfo.kyKKhai = this.mskMonth.Text.Trim().PadLeft(2, '0') + "/" + this.mskYear.Text.Trim();
                                periodInfo.TuNgay = "01/" + periodInfo.kyKKhai;
                                periodInfo.DenNgay = System.DateTime.DaysInMonth(
                                                        periodInfo.Nam.ConvertToInt(0),
                                                        periodInfo.Thang.ConvertToInt(0)).ToString().PadLeft(2, '0') + "/" + periodInfo.kyKKhai;
                            }
                            else if (chkTKQuy.Checked)
                            {
                                if (HTKKFormater.isNullString(this.cbbQuy.Text)
                                    || HTKKFormater.isNullString(mskYear.Text)) return;
                                periodInfo.KieuKy = "Q";
                                periodInfo.Quy = this.cbbQuy.SelectedItem.ToString();
                                periodInfo.Nam = this.mskYear.Text.Trim();

                                periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                                int namKy = periodInfo.Nam.ConvertToInt(0);
                                int quyKy = periodInfo.Quy.ConvertToInt(0);

                                periodInfo.TuNgay = new DateTime(namKy, quyKy * 3 - 2, 1).ToString("dd/MM/yyyy");
                                periodInfo.DenNgay = new DateTime(namKy, quyKy * 3, System.DateTime.DaysInMonth(namKy, quyKy * 3)).ToString("dd/MM/yyyy");
                                //bổ sung 01_DKTD
                                periodInfo.TuThang = this.mskTuThang.Text;
                                // In the quarterly branch the month boxes are also copied, on top
                                // of the derived range.
                                periodInfo.DenThang = this.mskDenThang.Text;
                            }
                            else if (ckNam.Checked)
                            {
                                // The yearly branch requires both month boxes to be filled,
                                // although it stores only the year.
                                if (HTKKFormater.isNullString(mskYear.Text) || HTKKFormater.isNullString(mskTuThang.Text) || HTKKFormater.isNullString(mskDenThang.Text)) return;
                                periodInfo.KieuKy = "Y";
                                periodInfo.Nam = mskYear.Text.Trim();
                                periodInfo.kyKKhai = mskYear.Text.Trim();
                            }
                        break;
                    //30/GTGT-TT80 ke khai theo quy
                    case "15":
                        // A quarterly declaration with the range from the date boxes; kyKKhai uses
                        // the first-pass Quy.
                        periodInfo.KieuKy = "Q";
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        periodInfo.TuNgay = mskTuNgay.Text.Trim();
                        periodInfo.DenNgay = mskDenNgay.Text.Trim();
                        periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                        break;
                    //35/GTGT bao gom ca quy(x), nam(y)
                    case "29":
                        if (chkTKQuy.Checked)
                        {
                            periodInfo.KieuKy = "Q";
                            // The selected item is converted directly with the ConvertToInt
                            // extension.
                            periodInfo.Quy = this.cbbQuy.SelectedItem.ConvertToInt(0).ToString();
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;

                            // For menu "46" a year of "0" becomes the current year in Nam. kyKKhai
                            // was built before this, and both quarter helpers still receive the
                            // year converted from mskYear, not the adjusted Nam.
                            if (periodInfo.menuID == "46")
                            {
                                if (periodInfo.Nam == "0")
                                {
                                    periodInfo.Nam = DateTime.Now.Year.ToString();
                                }
                                periodInfo.TuNgay = ConvertHelpers.GetNgayDauQuy(this.cbbQuy.SelectedItem.ConvertToInt(0), this.mskYear.Text.Trim().ConvertToInt(0)).ToString("dd/MM/yyyy");
                                periodInfo.DenNgay = ConvertHelpers.GetNgayCuoiQuy(this.cbbQuy.SelectedItem.ConvertToInt(0), this.mskYear.Text.Trim().ConvertToInt(0)).ToString("dd/MM/yyyy");
                            }
                        }
                        else
                            {
                                periodInfo.KieuKy = "Y";
                                periodInfo.Nam = this.mskYear.Text.Trim();
                                periodInfo.kyKKhai = this.mskYear.Text.Trim();


                                if (periodInfo.menuID == "46")
                                {
                                    if (periodInfo.Nam == "0")
                                    {
                                        periodInfo.Nam = DateTime.Now.Year.ToString();
                                    }
                                    // After the "0" substitution, int.Parse gets the current year;
                                    // any other non-numeric text throws into the outer catch.
                                    DateTime startDate = new DateTime(int.Parse(periodInfo.Nam), 1, 1);
                                    DateTime endDate = startDate.AddYears(1).AddDays(-1);
                                    periodInfo.TuNgay = startDate.Day.ToString().PadLeft(2, '0') + "/" + startDate.Month.ToString().PadLeft(2, '0') + "/" + startDate.Year;
                                    periodInfo.DenNgay = endDate.Day.ToString().PadLeft(2, '0') + "/" + endDate.Month.ToString().PadLeft(2, '0') + "/" + endDate.Year;
                                }
                            }
                        break;
                    // ke khai tu ngay - den ngay
                    case "37":
                        // The range branch sets KieuKy "Q", not "D_D" as in case "42".
                        if (chkTKKy.Checked)
                        {
                            periodInfo.KieuKy = "Q";
                            periodInfo.TuNgay = this.mskTuNgay.Text.Trim();
                            periodInfo.DenNgay = this.mskDenNgay.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.TuNgay;
                            //chỉnh biểu 01/ĐKTĐ
                            if (!HTKKFormater.isNullString(this.mskTuNgay.Text.Trim().Replace("/", "").Replace("_", "")))
                                periodInfo.Nam = this.mskTuNgay.Text.Trim().Replace("/", "").Substring(4, 4);
                        }
                        // This is a separate if, not an else-if, so when both checkboxes are
                        // ticked the yearly values overwrite the range branch.
                        if (ckNam.Checked)
                        {
                            periodInfo.KieuKy = "Y";
                            periodInfo.Nam = this.mskYear.Text.Trim();
                            periodInfo.kyKKhai = periodInfo.Nam;

                            DateTime startDate = new DateTime(int.Parse(periodInfo.Nam), 1, 1);
                            DateTime endDate = startDate.AddYears(1).AddDays(-1);
                            periodInfo.TuNgay = startDate.Day.ToString().PadLeft(2, '0') + "/" + startDate.Month.ToString().PadLeft(2, '0') + "/" + startDate.Year;
                            periodInfo.DenNgay = endDate.Day.ToString().PadLeft(2, '0') + "/" + endDate.Month.ToString().PadLeft(2, '0') + "/" + endDate.Year;
                        }
                        break;
                    //38_TNDN theo quy.
                    case "7":
                        // chkTKKy chooses "K" instead of "Q". The range comes from the date boxes,
                        // and kyKKhai uses the first-pass Quy.
                        if (chkTKKy.Checked)
                            periodInfo.KieuKy = "K";
                        else
                            periodInfo.KieuKy = "Q";
                        periodInfo.Nam = this.mskYear.Text.Trim();
                        periodInfo.TuNgay = mskTuNgay.Text.Trim();
                        periodInfo.DenNgay = mskDenNgay.Text.Trim();
                        periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                        break;

                    case "38"://Báo cáo BCB - sổ sách theo quý/tháng
                        periodInfo.KieuKy = "Q";
                        periodInfo.Quy = this.cbbQuy.SelectedItem.ToString();
                        periodInfo.Nam = this.mskYear.Text.Trim();

                        string tungay = this.mskTuNgay.Text.Trim();
                        // Trim('/') removes only slashes at the ends. A value made only of
                        // slashes, such as "//", trims to empty and keeps the first-pass dates.
                        var tt = tungay.Trim('/');
                        if (!string.IsNullOrEmpty(tt))
                        {
                            periodInfo.TuNgay = this.mskTuNgay.Text.Trim();
                            periodInfo.DenNgay = this.mskDenNgay.Text.Trim();
                        }

                        periodInfo.kyKKhai = periodInfo.Quy + "/" + periodInfo.Nam;
                        // The unit name and code come from cboNganhKD, overriding any pair set
                        // from cboLoaiTien.
                        periodInfo.DonViTinhTen = cboNganhKD.Text;
                        periodInfo.DonViTinhMa = this.cboNganhKD.SelectedValue.ToString();
                        break;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The exception is logged under this method's own name and not rethrown, so
                // callers continue with a partly filled periodInfo.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
    }

}

/*
 * Handles the period-selection form's events for choosing the period type, the settlement case,
 * the declaration kind, the investment project code and a few input filters, and writes each
 * choice into WinSettings.TTPeriodInfo so that later steps can read it there. Settlement rules
 * come from an Item in DM_TruongHopQuyetToan.xml that matches the current menu and settlement
 * code. GetNodeTruongHopQuyetToan loads that Item, and CheckTruongHopQuyetToan,
 * CheckDongDenThangTheoQuyetToan and CheckNextDenThangTheoQuyetToan use its attributes to
 * validate, lock or auto-fill the from/to fields. The settlement code is set by
 * cboTruongHopQT_SelectedIndexChanged; while it is empty, each of those three methods skips its
 * work. Changes to the declaration kind or the revision number rebuild the file-name suffix and
 * then rebind the appendix grid, and handlers wrapped in try/catch log any exception and let the
 * form carry on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;
using System.Windows.Forms;
using System.Xml;
using TAX.HTKK.Utilities.Control;
using Ionic.Zip;
using System.Text.RegularExpressions;
using System.Reflection;
using System.IO;
using System.Diagnostics.Eventing.Reader;
using System.Management;
using System.Security.Cryptography;
using System.Globalization;
using TAX.HTKK.Business;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        /// <summary>
        /// Chọn kiểu kỳ
        /// </summary>
        private void cboKieuKy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each value of the period-type combo sets the labels, the input masks (00/0000 for a
            // month, 0/0000 for a quarter, 0000 for a year) and two TTPeriodInfo fields.
            // KieuKyHoanThue keeps the combo value, and KieuKy keeps the unit of the end field;
            // for example, value 3 (from month to quarter) stores Q.
            try
            {
                // A null SelectedValue throws here and lands in the catch, so nothing on the form
                // changes.
                string kieukyid = cboKieuKy.SelectedValue.ToString();

                if (kieukyid == "1")
                {
                    // Only this case and case 5 clear the from/to text; the quarter and mixed
                    // cases keep whatever was typed while the mask changes.
                    mskTuThang.Text = "";
                    mskDenThang.Text  = "";
                    lblTuThang.Text = "Từ tháng";
                    lblDenThang.Text = "Đến tháng";
                    mskTuThang.Mask = "00/0000";
                    mskDenThang.Mask = "00/0000";
                    WinSettings.TTPeriodInfo.KieuKyHoanThue = "1";
                    WinSettings.TTPeriodInfo.KieuKy = "M";
                }
                else if (kieukyid == "2")
                {
                    lblTuThang.Text = "Từ quý";
                    lblDenThang.Text = "Đến quý";
                    mskTuThang.Mask = "0/0000";
                    mskDenThang.Mask = "0/0000";
                    WinSettings.TTPeriodInfo.KieuKyHoanThue = "2";
                    WinSettings.TTPeriodInfo.KieuKy = "Q";
                }
                else if (kieukyid == "3")
                {
                    lblTuThang.Text = "Từ tháng";
                    lblDenThang.Text = "Đến quý";
                    mskTuThang.Mask = "00/0000";
                    mskDenThang.Mask = "0/0000";
                    WinSettings.TTPeriodInfo.KieuKyHoanThue = "3";
                    WinSettings.TTPeriodInfo.KieuKy = "Q";
                }
                else if(kieukyid == "4")
                {
                    lblTuThang.Text = "Từ quý";
                    lblDenThang.Text = "Đến tháng";
                    mskTuThang.Mask = "0/0000";
                    mskDenThang.Mask = "00/0000";
                    WinSettings.TTPeriodInfo.KieuKyHoanThue = "4";
                    WinSettings.TTPeriodInfo.KieuKy = "M";
                }
                // The year and date-range types also change which detail fields are shown, through
                // ShowDetailpnVT1_3TuNgayDenNgay followed by Resize; the month and quarter types
                // leave that layout as it is.
                if (kieukyid == "5")
                {
                    mskTuThang.Text = "";
                    mskDenThang.Text = "";
                    lblTuThang.Text = "Từ năm";
                    lblDenThang.Text = "Đến năm";
                    mskTuThang.Mask = "0000";
                    mskDenThang.Mask = "0000";
                    WinSettings.TTPeriodInfo.KieuKyHoanThue = "5";
                    WinSettings.TTPeriodInfo.KieuKy = "Y";
                    ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
                    this.Resize();
                }
                if (kieukyid == "6")
                {
                    // Date-range mode clears only the day fields and leaves the labels and masks
                    // of the month fields untouched.
                    mskTuNgay.Text = "";
                    mskDenNgay.Text = "";
                    WinSettings.TTPeriodInfo.KieuKyHoanThue = "6";
                    WinSettings.TTPeriodInfo.KieuKy = "D_D";
                    ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
                    this.Resize();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Check keypress combobox kì kê khai
        /// </summary>
        private void cboKieuKy_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Marking every key press as handled keeps typed characters out of the combo, so a
            // period type can only be picked from the list.
            e.Handled = true;
        }

        /// <summary>
        /// Check keypress combobox trường hợp QT
        /// </summary>
        private void cboTruongHopQT_KeyPress(object sender, KeyPressEventArgs e)
        {
            // As with the period-type combo, the settlement case can only be chosen from the list,
            // not typed.
            e.Handled = true;
        }

        /// <summary>
        /// Check keypress lần xuất bản
        /// </summary>
        private void txtLanXuatBan_KeyPress(object sender, KeyPressEventArgs e)
        {
            // For these four menus only digits and backspace (character code 8) reach the box;
            // other menus accept any key.
            if (menuID == "M4" || menuID == "G3" || menuID == "P1" || menuID == "P6")
            {
                e.Handled = !char.IsDigit(e.KeyChar) && e.KeyChar != 8;
            }

        }

        /// <summary>
        /// Change text lần xuất bản
        /// </summary>
        private void txtLanXuatBan_TextChanged(object sender, EventArgs e)
        {
            if (menuID == "M4" || menuID == "G3" || menuID == "P1" || menuID == "P6")
            {
                // A typed 0 becomes 1, so the edition number never stays at zero; the assignment
                // raises TextChanged again, which stops because the text is now 1.
                if (txtLanXuatBan.Text.Equals("0"))
                    txtLanXuatBan.Text = "1";
            }
        }

        /// <summary>
        /// Trường hợp quyết toán
        /// </summary>
        private void TruongHopQuyetToan()
        {
            // Clearing the name and code first keeps a case chosen under an earlier menu from
            // carrying over; they are set again only when the combo fires with a usable item.
            WinSettings.TTPeriodInfo.TenQuyetToan = "";
            WinSettings.TTPeriodInfo.MaQuyetToan = "";
            // The menu's XML node enables the case picker only when its TruongHopQuyetToan
            // attribute is exactly 1; a missing attribute counts as off.
            string THHoTroQT = WinSettings.xmlMenuNode.Attributes["TruongHopQuyetToan"] != null ? WinSettings.xmlMenuNode.Attributes["TruongHopQuyetToan"].Value.Trim() : "";

            if (THHoTroQT == "1")
            {
                pnTruongHopQT.Visible = true;
                SetDataTruongHopQuyetToan();
            }
            else
            {
                pnTruongHopQT.Visible = false;
            }

            // The panel is placed at pnTinhCQT's position, one pixel lower, whether or not it is
            // visible, and the layout is then refreshed through Resize.
            pnTruongHopQT.Location = new System.Drawing.Point(pnTinhCQT.Location.X, pnTinhCQT.Location.Y + 1);
            this.Resize();
        }

        /// <summary>
        /// Lấy dữ liệu trường hợp quyết toán
        /// </summary>
        private void SetDataTruongHopQuyetToan()
        {
            // When this menu's dictionary is empty, the combo keeps its earlier data source.
            // Assigning DataSource can fire SelectedIndexChanged before ValueMember is set, so
            // that handler may see a whole KeyValuePair as SelectedValue.
            Dictionary<string, string> dataItem = HTKKWinDictionaryDiaDanh.GetDataTruongHopQuyetToan(WinSettings.MenuID);
            if (dataItem.Count > 0)
            {
                cboTruongHopQT.DataSource = new BindingSource(dataItem, null);
                cboTruongHopQT.DisplayMember = "Value";
                cboTruongHopQT.ValueMember = "Key";
                cboTruongHopQT.Refresh();
            }
        }

        /// <summary>
        /// Event trường hợp quyết toán
        /// </summary>
        private void cboTruongHopQT_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Text is the shown name. SelectedValue is normally the key, but before
                // ValueMember applies it is the KeyValuePair itself, whose string form is "[key,
                // value]".
                string tenQuyetToan = cboTruongHopQT.Text.Trim();
                string maQuyetToan = cboTruongHopQT.SelectedValue.ToString().Trim();

                // When the code and name are equal, or either is empty, TenQuyetToan and
                // MaQuyetToan keep their previous values, which TruongHopQuyetToan cleared.
                if (!string.IsNullOrEmpty(maQuyetToan) && !string.IsNullOrEmpty(tenQuyetToan) && maQuyetToan != tenQuyetToan)
                {
                    // Stripping the name, brackets, spaces and commas turns a pair string into its
                    // key: "[02, Name]" with name "Name" gives "02". A plain key passes through
                    // with any spaces or commas removed.
                    string subMaQuyetToan = maQuyetToan.Replace(tenQuyetToan, "").Replace("[", "").Replace("]", "").Replace(" ", "").Replace(",", "");
                    WinSettings.TTPeriodInfo.TenQuyetToan = tenQuyetToan;
                    WinSettings.TTPeriodInfo.MaQuyetToan = subMaQuyetToan;
                }

                // This runs even when the code was not updated, so the end-field lock follows
                // whatever case TTPeriodInfo now holds.
                CheckDongDenThangTheoQuyetToan();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Check với Map_TruongHopQT số tháng tối đa được phép, Kiểm tra trường Từ ngày đến ngày phải nằm trong phạm vi của năm
        /// </summary>
        private bool CheckTruongHopQuyetToan()
        {
            // Runs five checks in order and stops at the first one that fails, showing message
            // 0617 or 0618 and returning false; true means the period may be used. Each check
            // needs a settlement code, and both fields of its pair must be filled and visible, so
            // month ranges and day ranges are checked only in the mode that shows them.
            try
            {
                //Kiểm tra tuthang
                if (!string.IsNullOrEmpty(mskTuThang.Text.Trim()) && !string.IsNullOrEmpty(mskDenThang.Text.Trim()) && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaQuyetToan) && mskTuThang.Visible && mskDenThang.Visible)
                {
                    // Month text such as 03/2023 gets day 01 prefixed so that it parses as
                    // 01/03/2023.
                    DateTime tuThang = ConvertHelpers.ConvertToDateTime("01/" + mskTuThang.Text.Trim(), "dd/MM/yyyy");
                    DateTime denThang = ConvertHelpers.ConvertToDateTime("01/" + mskDenThang.Text.Trim(), "dd/MM/yyyy");

                    // The case node supplies the year rule: NamTaiChinh 0 or absent means calendar
                    // year, and any other value means fiscal year.
                    XmlNode xmlNode = GetNodeTruongHopQuyetToan(WinSettings.MenuID, WinSettings.TTPeriodInfo.MaQuyetToan);
                    //"0":Quyết toán theo năm lịch(không cho sửa năm tài chính);"1":sửa năm tài chính
                    string namTaiChinh = xmlNode.Attributes["NamTaiChinh"] == null ? "0" : xmlNode.Attributes["NamTaiChinh"].Value.Trim();
                    //Trường hợp Quyết toán theo năm lịch
                    #region Năm lịch
                    if (namTaiChinh == "0")
                    {
                        if (xmlNode != null && xmlNode.Attributes["TuDenPhaiThuocNamQT"] != null)
                        {
                            string TuDenPhaiThuocNamQT = xmlNode.Attributes["TuDenPhaiThuocNamQT"].Value.Trim();
                            if (TuDenPhaiThuocNamQT == "1")
                            {
                                // Under the calendar rule with TuDenPhaiThuocNamQT set to 1, both
                                // ends must fall in the year typed in mskYear. For 2023,
                                // 01/2023–12/2023 passes and 12/2022–11/2023 fails.
                                if (tuThang.Year != Convert.ToInt32(mskYear.Text) || denThang.Year != Convert.ToInt32(mskYear.Text))
                                {
                                    frmMessage frm = new frmMessage("0617", "3", "", "Thông báo");
                                    frm.ShowDialog();
                                    return false;
                                }
                            }
                        }
                    }
                    #endregion
                    //Trường hợp quyết toán theo năm tài chính
                    #region Năm tài chính
                    else
                    {
                        //Nếu vùng từ tháng, đến tháng tháng kỳ kê khai
                        if (tuThang.Year > Convert.ToInt32(mskYear.Text) || denThang.Year < Convert.ToInt32(mskYear.Text))
                        {
                            // Under the fiscal rule the range only has to touch the declared year:
                            // it fails when it starts after that year or ends before it. For 2023,
                            // 04/2023–03/2024 passes and 01/2024–12/2024 fails.
                            frmMessage frm = new frmMessage("0617", "3", "", "Thông báo");
                            frm.ShowDialog();
                            return false;
                        }
                    }
                    #endregion
                }

                //Kiểm tra tu ngay
                if (!string.IsNullOrEmpty(mskTuNgay.Text.Trim()) && !string.IsNullOrEmpty(mskDenNgay.Text.Trim()) && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaQuyetToan) && mskTuNgay.Visible && mskDenNgay.Visible)
                {
                    // Applies the same two year rules to the full dates of the day range.
                    DateTime tuNgay = ConvertHelpers.ConvertToDateTime(mskTuNgay.Text.Trim(), "dd/MM/yyyy");
                    DateTime denNgay = ConvertHelpers.ConvertToDateTime(mskDenNgay.Text.Trim(), "dd/MM/yyyy");

                    XmlNode xmlNode = GetNodeTruongHopQuyetToan(WinSettings.MenuID, WinSettings.TTPeriodInfo.MaQuyetToan);
                    //"0":Quyết toán theo năm lịch(không cho sửa năm tài chính);"1":sửa năm tài chính
                    string namTaiChinh = xmlNode.Attributes["NamTaiChinh"] == null ? "0" : xmlNode.Attributes["NamTaiChinh"].Value.Trim();
                    //Trường hợp Quyết toán theo năm lịch
                    #region Năm lịch
                    if (namTaiChinh == "0")
                    {
                        if (xmlNode != null && xmlNode.Attributes["TuDenPhaiThuocNamQT"] != null)
                        {
                            string TuDenPhaiThuocNamQT = xmlNode.Attributes["TuDenPhaiThuocNamQT"].Value.Trim();
                            if (TuDenPhaiThuocNamQT == "1")
                            {
                                if (tuNgay.Year != Convert.ToInt32(mskYear.Text) || denNgay.Year != Convert.ToInt32(mskYear.Text))
                                {
                                    frmMessage frm = new frmMessage("0617", "3", "", "Thông báo");
                                    frm.ShowDialog();
                                    return false;
                                }
                            }
                        }
                    }
                    #endregion
                    //Trường hợp quyết toán theo năm tài chính
                    #region Năm tài chính
                    else
                    {
                        //Nếu vùng từ tháng, đến tháng tháng kỳ kê khai
                        if (tuNgay.Year > Convert.ToInt32(mskYear.Text) || denNgay.Year < Convert.ToInt32(mskYear.Text))
                        {
                            frmMessage frm = new frmMessage("0617", "3", "", "Thông báo");
                            frm.ShowDialog();
                            return false;
                        }
                    }
                    #endregion
                }

                //Kiểm tra số tháng ko quá theo Trường hợp Quyết toán
                if (!string.IsNullOrEmpty(mskTuThang.Text.Trim()) && !string.IsNullOrEmpty(mskDenThang.Text.Trim()) && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaQuyetToan) && mskTuThang.Visible && mskDenThang.Visible)
                {
                    // Counts months inclusively: 03/2023 to 02/2024 gives (2024 − 2023) × 12 + 2 −
                    // 3 + 1 = 12.
                    int soThang = (ConvertHelpers.ConvertToDateTime(mskDenThang.Text.Trim(), "MM/yyyy").Year - ConvertHelpers.ConvertToDateTime(mskTuThang.Text.Trim(), "MM/yyyy").Year) * 12 +
                        ConvertHelpers.ConvertToDateTime(mskDenThang.Text.Trim(), "MM/yyyy").Month - ConvertHelpers.ConvertToDateTime(mskTuThang.Text.Trim(), "MM/yyyy").Month + 1;


                    XmlNode xmlNode = GetNodeTruongHopQuyetToan(WinSettings.MenuID, WinSettings.TTPeriodInfo.MaQuyetToan);

                    if (xmlNode != null && xmlNode.Attributes["KhongQuaSoThang"] != null)
                    {
                        // KhongQuaSoThang is the maximum month count. A longer range, such as 13
                        // months against a limit of 12, shows message 0618 with the limit and
                        // "tháng" appended.
                        int songay = Convert.ToInt32(xmlNode.Attributes["KhongQuaSoThang"].Value.Trim());
                        if (soThang > songay)
                        {
                            XMLMessage mess = new XMLMessage(HTKKFile.MESSAGE_FILE);
                            string mes = mess.GetMessage("0618");
                            frmMessage frm = new frmMessage("", mes + " " + songay + " tháng", "3", "", "Thông báo");
                            frm.ShowDialog();
                            return false;
                        }
                    }

                }

                //Kiểm tra số tháng ko quá theo Trường hợp Quyết toán (từ ngày, đến ngày)
                if (!string.IsNullOrEmpty(mskTuNgay.Text.Trim()) && !string.IsNullOrEmpty(mskDenNgay.Text.Trim()) && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaQuyetToan) && mskTuNgay.Visible && mskDenNgay.Visible)
                {
                    // Day ranges are counted by calendar month only, ignoring the day, so
                    // 15/01/2023 to 14/12/2023 counts as 12 months.
                    DateTime tuNgay = ConvertHelpers.ConvertToDateTime(mskTuNgay.Text.Trim(), "dd/MM/yyyy");
                    DateTime denNgay = ConvertHelpers.ConvertToDateTime(mskDenNgay.Text.Trim(), "dd/MM/yyyy");

                    int soThang = (denNgay.Year - tuNgay.Year) * 12 + denNgay.Month - tuNgay.Month + 1;

                    XmlNode xmlNode = GetNodeTruongHopQuyetToan(WinSettings.MenuID, WinSettings.TTPeriodInfo.MaQuyetToan);

                    if (xmlNode != null && xmlNode.Attributes["KhongQuaSoThang"] != null)
                    {

                        int songay = Convert.ToInt32(xmlNode.Attributes["KhongQuaSoThang"].Value.Trim());
                        if (soThang > songay)
                        {
                            XMLMessage mess = new XMLMessage(HTKKFile.MESSAGE_FILE);
                            string mes = mess.GetMessage("0618");
                            frmMessage frm = new frmMessage("", mes + " " + songay + " tháng", "3", "", "Thông báo");
                            frm.ShowDialog();
                            return false;
                        }
                    }

                }

                //Kiểm tra từ ngày đến phải cùng năm
                if (!string.IsNullOrEmpty(mskTuNgay.Text.Trim()) && !string.IsNullOrEmpty(mskDenNgay.Text.Trim()) && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaQuyetToan) && mskTuNgay.Visible && mskDenNgay.Visible)
                {
                    DateTime tuNgay = ConvertHelpers.ConvertToDateTime(mskTuNgay.Text.Trim(), "dd/MM/yyyy");
                    DateTime denNgay = ConvertHelpers.ConvertToDateTime(mskDenNgay.Text.Trim(), "dd/MM/yyyy");

                    // This last check skips menus C9 and D6 and applies only under the calendar
                    // rule.
                    XmlNode xmlNode = GetNodeTruongHopQuyetToan(WinSettings.MenuID, WinSettings.TTPeriodInfo.MaQuyetToan);
                    //"0":Quyết toán theo năm lịch(không cho sửa năm tài chính);"1":sửa năm tài chính
                    string namTaiChinh = xmlNode.Attributes["NamTaiChinh"] == null ? "0" : xmlNode.Attributes["NamTaiChinh"].Value.Trim();
                    //Trường hợp Quyết toán theo năm lịch
                    #region Năm lịch
                    if (menuID != "C9" && menuID != "D6" && namTaiChinh == "0")
                    {
                        // For N8 the range fails only when neither end lies in the declared year;
                        // having one end inside is enough.
                        if (menuID == "N8")
                        {
                            if (tuNgay.Year != Convert.ToInt32(mskYear.Text) &&
                                denNgay.Year != Convert.ToInt32(mskYear.Text))
                            {
                                frmMessage frm = new frmMessage("0617", "3", "", "Thông báo");
                                frm.ShowDialog();
                                return false;
                            }
                        }
                        else
                        {
                            // Other menus need only the start date to be in the declared year; the
                            // end date may run past it.
                            if (tuNgay.Year != Convert.ToInt32(mskYear.Text))
                            {
                                frmMessage frm = new frmMessage("0617", "3", "", "Thông báo");
                                frm.ShowDialog();
                                return false;
                            }
                        }
                    }
                    #endregion
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception here, including a year field that does not parse as a number, is
                // logged and the check reports success, so such errors never block the period.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return true;
            }
        }

        /// <summary>
        /// Applies the chosen case's DongDenThang and Tron12ThangLT attributes to the end fields,
        /// and does nothing until a settlement case is set. DongDenThang 1 locks the visible end
        /// fields, and if Tron12ThangLT is also 0 the end is first filled with the close of the
        /// declared year.
        /// </summary>
        public void CheckDongDenThangTheoQuyetToan()
        {
            try
            {
                if (string.IsNullOrEmpty( WinSettings.TTPeriodInfo.MaQuyetToan))
                    return;

                XmlNode xmlNode = GetNodeTruongHopQuyetToan(WinSettings.MenuID, WinSettings.TTPeriodInfo.MaQuyetToan);
                if (xmlNode != null && xmlNode.Attributes["DongDenThang"] != null)
                {
                    string dongDenThang = xmlNode.Attributes["DongDenThang"].Value.Trim();
                    string TronThang = xmlNode.Attributes["Tron12ThangLT"].Value.Trim();
                    if (dongDenThang == "1")
                    {
                        if (TronThang == "0")
                        {
                            if (mskDenNgay.Visible)
                            {
                                // A substring test on the comma list picks the menus whose day
                                // range follows the fiscal-year start in the header info instead
                                // of the calendar year.
                                if ("N8,C6,C7,T5,H4".Contains(menuID))
                                {
                                    // NgayBatDau is a day/month such as 01/04. With year 2023 the
                                    // start becomes 01/04/2023, and NgayCuoiNamTaiChinh receives
                                    // year 2023, month 4 and day 1; its result is written as
                                    // DDMMYYYY by DateUtils.
                                    string NgayBatDau = WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh;
                                    string[] DMNgayBatDau = NgayBatDau.Split('/');
                                    mskTuNgay.Text = NgayBatDau + "/" + mskYear.Text;
                                    DateUtils utils = new DateUtils();
                                    mskDenNgay.Text = utils.ToString(GeneralFunctions.NgayCuoiNamTaiChinh(ConvertHelpers.ConvertToInt(mskYear.Text, 0), ConvertHelpers.ConvertToInt(DMNgayBatDau[1], 0), ConvertHelpers.ConvertToInt(DMNgayBatDau[0], 0)), "DDMMYYYY");
                                }
                                else
                                {
                                    // Other menus close the day range on 31/12 of the declared
                                    // year.
                                    mskDenNgay.Text = "31/12/" + mskYear.Text;
                                }
                            }
                            // A month range ends at 12 of the declared year.
                            if (mskDenThang.Visible)
                            {
                                mskDenThang.Text = "12/" + mskYear.Text;
                            }
                        }

                        // The lock applies whether or not the end was just filled; with
                        // Tron12ThangLT 1 the end value comes from CheckNextDenThangTheoQuyetToan
                        // instead.
                        if (mskDenNgay.Visible)
                        {
                            mskDenNgay.Enabled = false;
                        }
                        if (mskDenThang.Visible)
                        {
                            mskDenThang.Enabled = false;
                        }
                    }
                    else
                    {
                        // Any other DongDenThang value re-enables the visible end fields, undoing
                        // a lock left by an earlier case.
                        if (mskDenNgay.Visible)
                        {
                            mskDenNgay.Enabled = true;
                        }
                        if(mskDenThang.Visible)
                        {
                            mskDenThang.Enabled = true;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// When the chosen case has Tron12ThangLT 1, sets the end to 11 months after the start, so
        /// the range covers twelve months counting both ends; it runs on each change of mskTuThang.
        /// </summary>
        public void CheckNextDenThangTheoQuyetToan()
        {
            try
            {
                if (string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaQuyetToan))
                    return;

                XmlNode xmlNode = GetNodeTruongHopQuyetToan(WinSettings.MenuID, WinSettings.TTPeriodInfo.MaQuyetToan);
                if (xmlNode != null && xmlNode.Attributes["Tron12ThangLT"] != null)
                {
                    string Tron12ThangLT = xmlNode.Attributes["Tron12ThangLT"].Value.Trim();
                    if (Tron12ThangLT == "1")
                    {
                        if (mskDenNgay.Visible)
                        {
                            if (!string.IsNullOrEmpty(mskTuNgay.Text))
                            {
                                // 01/04/2023 gives 01/03/2024. An incomplete or invalid start
                                // makes ParseExact throw, and the catch logs it and leaves the end
                                // field as it was.
                                DateTime dateNgay = DateTime.ParseExact(mskTuNgay.Text, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                                mskDenNgay.Text = dateNgay.AddMonths(11).ToString("dd/MM/yyyy");
                            }
                        }
                        if (mskDenThang.Visible)
                        {
                            if (!string.IsNullOrEmpty(mskTuThang.Text))
                            {
                                // 04/2023 gives 03/2024, which is twelve months counting both
                                // ends.
                                DateTime dateThang = DateTime.ParseExact(mskTuThang.Text, "MM/yyyy", CultureInfo.CurrentCulture);
                                mskDenThang.Text = dateThang.AddMonths(11).ToString("MM/yyyy");
                            }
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
        /// Lấy node từ file DM_TruongHopQuyetToan theo menuid và maquyetoan
        /// </summary>
        public XmlNode GetNodeTruongHopQuyetToan(string menuId, string maQuyetToan)
        {
            // Loads DM_TruongHopQuyetToan.xml from the interface folder on every call. It returns
            // the first Item whose trimmed MenuId equals WinSettings.MenuID and whose trimmed MaQT
            // equals TTPeriodInfo.MaQuyetToan. No match gives null; a load error, or an Item
            // lacking one of those attributes, is logged and also gives null.
            try
            {
                XmlDataDocument xmldoc = new XmlDataDocument();
                // A null resolver stops the XML loader from fetching external entities or DTDs
                // named in the file.
                xmldoc.XmlResolver = null;
                FileStream fs = new FileStream(HTKKConfig.INTERFACE_INI + "\\DM_TruongHopQuyetToan.xml", FileMode.Open, FileAccess.Read);
                xmldoc.Load(fs);
                XmlNodeList nodeList = xmldoc.GetElementsByTagName("Item");
                XmlNode item = nodeList.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["MenuId"].Value.Trim() == WinSettings.MenuID && x.Attributes["MaQT"].Value.Trim() == WinSettings.TTPeriodInfo.MaQuyetToan);
                return item;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// These KeyDown handlers mark every key-down as handled so that the control's own key
        /// handling does not act on it.
        /// </summary>
        private void cboNganhKD_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void cboTinh_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void cboCQTCuc_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void cboCQTChiCuc_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void cboTruongHopQT_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void cboLoaiToKhai_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 maps to C, index 1 to T, and any other index to an empty kind.
            WinSettings.TTPeriodInfo.LoaiToKhai = cboLoaiToKhai.SelectedIndex == 0 ? "C" : cboLoaiToKhai.SelectedIndex == 1 ? "T" : "";
            // For any kind other than the first, the revision panel is shown and the setup date
            // defaults to today as dd/MM/yyyy with zero-padded day and month.
            if (cboLoaiToKhai.SelectedIndex != 0)
            {
                pnLan1.Visible = true;
                mskNgayLapKHBS1.Text = DateTime.Now.Day.ToString().PadLeft(2, '0') + "/" + DateTime.Now.Month.ToString().PadLeft(2, '0') + "/" + DateTime.Now.Year;
                WinSettings.TTPeriodInfo.NgayLapKHBS = mskNgayLapKHBS1.Text.Trim();
                WinSettings.TTPeriodInfo.SoLan = txtLan1.Text.Trim();
            }
            else
            {
                // Returning to the first kind hides both panels and clears the revision count and
                // the date.
                pnLan1.Visible = false;
                pnNgayLap1.Visible = false;
                WinSettings.TTPeriodInfo.SoLan = "";
                WinSettings.TTPeriodInfo.NgayLapKHBS = "";
            }
            // Index 1 relabels the date field as "Thay thế"; other indexes use "Ngày lập KHBS".
            lblNgayLapKHBS1.Text = cboLoaiToKhai.SelectedIndex == 1 ? "Thay thế" : "Ngày lập KHBS";
            // The file-name suffix depends on these TTPeriodInfo fields, so it is rebuilt first.
            // The already-declared appendix list is then read with that suffix, and finally the
            // appendix grid is rebound; the same three-step order recurs in checkSuDungLoaiToKhai
            // and txtLan1_TextChanged.
            strFileNameExtend = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);
            WinSettings.DicSheet = WinFnProcess.GetPhuLucDaKeKhai(pnVT2_PhuLucKeKhai.Visible, strFileNameExtend);
            WinSpreadProcess.BindDataToPhuLucSpread(axfpsPhuLuc.Sheets[0], elemList, chkChonPhuLucKeKhaiAll, null);
        }

        public void checkSuDungLoaiToKhai()
        {
            // Runs when the menu ID occurs inside the text "N7~". It swaps in the second
            // first-time/supplementary panel, places it one pixel below pnQuyetToan_LienTuc's top
            // and sizes it to pnNgayLap1's height plus two.
            if (!"N7~".IndexOf(WinSettings.MenuID).Equals(-1))
            {
                pnRDLanDauBoXung1.Visible = true;
                pnRDLanDauBoXung.Visible = false;
                pnRDLanDauBoXung1.Location = new System.Drawing.Point(pnRDLanDauBoXung1.Location.X, pnQuyetToan_LienTuc.Location.Y + 1);
                pnRDLanDauBoXung1.Size = new System.Drawing.Size(pnRDLanDauBoXung1.Size.Width, pnNgayLap1.Size.Height + 2);
                // Setting index 0 raises SelectedIndexChanged only if the index actually changes,
                // so the suffix and grid are rebuilt explicitly below as well.
                cboLoaiToKhai.SelectedIndex = 0;
                strFileNameExtend = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);
                WinSettings.DicSheet = WinFnProcess.GetPhuLucDaKeKhai(pnVT2_PhuLucKeKhai.Visible, strFileNameExtend);
                WinSpreadProcess.BindDataToPhuLucSpread(axfpsPhuLuc.Sheets[0], elemList, chkChonPhuLucKeKhaiAll, null);
            }
        }


        private void txtLan1_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Each edit of the revision number changes the file-name suffix, so the appendix
                // list and grid are refreshed on every keystroke.
                WinSettings.TTPeriodInfo.SoLan = txtLan1.Text.Trim();
                strFileNameExtend = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);
                WinSettings.DicSheet = WinFnProcess.GetPhuLucDaKeKhai(pnVT2_PhuLucKeKhai.Visible, strFileNameExtend);
                WinSpreadProcess.BindDataToPhuLucSpread(axfpsPhuLuc.Sheets[0], elemList, chkChonPhuLucKeKhaiAll, null);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void mskNgayLapKHBS1_TextChanged(object sender, EventArgs e)
        {
            // Keeps TTPeriodInfo in step with every edit of the setup date, including the default
            // written by cboLoaiToKhai_SelectedIndexChanged.
            WinSettings.TTPeriodInfo.NgayLapKHBS = mskNgayLapKHBS1.Text.Trim();
        }

        private void cboLoaiToKhai_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }
        private void mskTuThang_TextChanged(object sender, EventArgs e)
        {
            // Re-derives the end month or date whenever the start changes, for cases that require
            // a rolling twelve months.
            CheckNextDenThangTheoQuyetToan();
        }

        private void getTTDuAnDT()
        {
            // Only menus D2 and 99 use investment projects; other menus return before the lookup
            // is cleared.
            if (WinSettings.MenuID != "D2" && WinSettings.MenuID != "99") return;

            // Clearing first removes codes from an earlier load; if the file is missing, the combo
            // is bound to an empty list.
            dataCboDADT.Clear();

            try
            {
                // The project register is read from a folder under DATAFILES named by
                // HTKKHeaderInfo.mst.
                string dirname = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                string filename = dirname + "\\DK_Ma_du_an_DT_100.xml";
                if (File.Exists(filename))
                {
                    XmlDataDocument xmldoc = new XmlDataDocument();
                    xmldoc.XmlResolver = null;
                    FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);                  
                    xmldoc.Load(fs);
                    XmlNodeList nodeList = xmldoc.GetElementsByTagName("RowData");
                    foreach (XmlNode node in nodeList)
                    {
                        // Each RowData's text holds fields separated by ###: field 0 is the check
                        // flag, field 1 the project code and field 3 the project name. A row with
                        // fewer than four fields throws and ends the load in the catch.
                        string recordString = node.InnerText;
                        string[] elems = Regex.Split(recordString, "###");
                        bool checkExist = ConvertHelpers.ConvertToBool(elems[0]);//cbCheck
                        string maDauBa = elems[1];
                        string tenDADT = elems[3];
                        
                        // Only checked rows are kept, and the first row wins when a code repeats.
                        if (!(dataCboDADT.ContainsKey(maDauBa)) && checkExist) dataCboDADT.Add(maDauBa, tenDADT);
                    }
                }
                // The combo lists codes only; the names stay in dataCboDADT for the label.
                cbMaHSDNHT_DADT.DataSource = dataCboDADT.Keys.ToList();
                cbMaHSDNHT_DADT.Text = "";
                lblChuDADT.Text = "Tên dự án đầu tư: ";
            }
            catch(Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Returns field 18 of the first row whose field 1 equals maDADT. It returns an empty
        /// string when the file is absent, no row matches, or reading fails.
        /// </summary>
        private string getMaCQTQuanLyDADT(string maDADT)
        {
            try
            {
                string dirname = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                string filename = dirname + "\\DK_Ma_du_an_DT_100.xml";
                string maCQT = "";
                if (File.Exists(filename))
                {
                    XmlDataDocument xmldoc = new XmlDataDocument();
                    xmldoc.XmlResolver = null;
                    FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                    xmldoc.Load(fs);
                    XmlNodeList nodeList = xmldoc.GetElementsByTagName("RowData");
                    foreach (XmlNode node in nodeList)
                    {
                        string recordString = node.InnerText;
                        string[] elems = Regex.Split(recordString, "###");
                        string maQuanLyDADT = elems[1];
                        if (maQuanLyDADT.Equals(maDADT)) 
                        { 
                            maCQT = elems[18];
                            break;
                        }
                    }
                }
                return maCQT;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }

        private void cbMaHSDNHT_DADT_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Non-empty text is treated as a number: text that ConvertToDouble turns into 0
                // clears the box, and any other value is rewritten through ConvertToString.
                if (!cbMaHSDNHT_DADT.Text.Equals(""))
                {
                    if (ConvertHelpers.ConvertToDouble(cbMaHSDNHT_DADT.Text) == 0)
                    {
                        cbMaHSDNHT_DADT.Text = "";
                    }
                    else
                    {
                        cbMaHSDNHT_DADT.Text = ConvertHelpers.ConvertToString(ConvertHelpers.ConvertToDouble(cbMaHSDNHT_DADT.Text));
                    }
                }

                // The label looks up the normalized text; an unknown code leaves only the caption.
                lblChuDADT.Text = "Tên dự án đầu tư: " + (dataCboDADT.ContainsKey(cbMaHSDNHT_DADT.Text) ? dataCboDADT[cbMaHSDNHT_DADT.Text] : "");
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void cbMaHSDNHT_DADT_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void txtMst_KeyPress(object sender, KeyPressEventArgs e)
        {
            // P6 and P1 accept any character in the tax code box; other menus accept only digits
            // and control keys such as backspace.
            if (menuID == "P6" || menuID == "P1") return;
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void cboLoaiTien_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        private void cboLoaiTien_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The grid reloads only while the currency panel is shown and the chosen unit
                // differs from TTPeriodInfo.DonViTinhMa, so choosing the current unit again does
                // nothing.
                if (pnLoaiTien.Visible)
                {
                    if (!cboLoaiTien.SelectedValue.Equals(WinSettings.TTPeriodInfo.DonViTinhMa))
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

        private void mskNgayTb_Leave(object sender, EventArgs e)
        {
            try
            {
                // Removing the separators and the mask's underscore prompts tests whether anything
                // was typed. An empty mask is left alone; otherwise FormatDdmmyyyy rewrites the
                // text.
                if (!HTKKFormater.isNullString(mskNgayTb.Text.Replace("/", "").Replace("_", "")))
                {
                    string dt = HTKKFormater.FormatDdmmyyyy(mskNgayTb.Text);
                    mskNgayTb.Text = dt;
                }
            }
            catch(Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

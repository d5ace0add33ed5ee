/*
 * Validates the period form's month-range and day/month/year inputs before they are used. Each
 * failed check shows a numbered message dialog, focuses an input box and returns false.
 * CheckTuThangDenThang parses the from and to month boxes as first-of-month dates and checks their
 * order. It then applies rules keyed on menuID: start in the selected year, a maximum span of 12
 * or 15 months, staying inside a quarter, and limits against today's date. CheckNgayThangNam
 * checks only the visible day, month and year parts. Both methods log any exception under the
 * method name and return the current result.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        /// <summary>
        /// Returns true when the month range passes every rule that applies, or when month-range
        /// input does not apply to the current panels, mode or menu.
        /// </summary>
        private bool CheckTuThangDenThang()
        {
            // Also receives the parse outcome through the out arguments below, and the catch block
            // returns whatever value it holds when an exception occurs.
            bool result = true;
            try
            {
                if (pnTuThang.Visible && pnDenThang.Visible && !chkTuQuyDenQuy.Checked && menuID != "99" && menuID != "H6" && menuID != "Q4")
                {
                    // Prepending "01/" turns an entered MM/yyyy such as 03/2023 into 01/03/2023,
                    // so both bounds are compared as the first days of their months.
                    DateTime fromDate = HTKKFormater.ConvertToDateTime("01/" + mskTuThang.Text, out result);
                    if (!result)
                    {
                        frmMessage message = new frmMessage("0018", "3", "1", "Thông báo");
                        message.ShowDialog();
                        mskTuThang.Focus();
                        return result;
                    }

                    DateTime toDate = HTKKFormater.ConvertToDateTime("01/" + mskDenThang.Text, out result);
                    if (!result)
                    {
                        frmMessage message = new frmMessage("0018", "3", "1", "Thông báo");
                        message.ShowDialog();
                        mskDenThang.Focus();
                        return result;
                    }

                    // Equal months pass; only a start month later than the end month is rejected.
                    if (fromDate > toDate)
                    {
                        frmMessage message = new frmMessage("0097", "3", "1", "Thông báo");
                        message.ShowDialog();
                        mskDenThang.Focus();
                        result = false;
                        return result;
                    }

                    if (menuID == "44")
                    {
                        string fromMonth = mskTuThang.Text;
                        string toMonth = mskDenThang.Text;
                        string year = mskYear.Text;
                        // This is a substring test, so a from month of "03/2023" passes when the
                        // year box holds "2023".
                        if (!fromMonth.Contains(year))
                        {
                            frmMessage message = new frmMessage("0336", "3", "1", "Thông báo");
                            message.ShowDialog();
                            mskTuThang.Focus();
                            return false;
                        }

                        // Counts months inclusively. For 11/2022 to 01/2024: (2024-2022)*12 + 1 -
                        // 11 + 1 = 15, which still passes, while one more month fails with message
                        // 0335.
                        int soThang = (ConvertHelpers.ConvertToDateTime(toMonth, "MM/yyyy").Year - ConvertHelpers.ConvertToDateTime(fromMonth, "MM/yyyy").Year) * 12 + ConvertHelpers.ConvertToDateTime(toMonth, "MM/yyyy").Month - ConvertHelpers.ConvertToDateTime(fromMonth, "MM/yyyy").Month + 1;
                        if (soThang > 15)
                        {
                            frmMessage message = new frmMessage("0335", "3", "1", "Thông báo");
                            message.ShowDialog();
                            mskDenThang.Focus();
                            return false;
                        }
                    }

                    // Membership is a substring match on the comma-separated text, so any menuID
                    // appearing inside that string takes this branch.
                    if ("52,57,95,39,33,37,29".Contains(menuID))
                    {
                        // GetSoThang receives the texts with slashes removed, such as "032023".
                        // Adding one makes the count inclusive, which caps these menus at 12
                        // months.
                        if (DateUtils.GetSoThang(mskTuThang.Text.Replace("/", ""), mskDenThang.Text.Replace("/", "")) + 1 > 12)
                        {
                            frmMessage message = new frmMessage("0339", "3", "1", "Thông báo");
                            message.ShowDialog();
                            mskDenThang.Focus();
                            result = false;
                            return result;
                        }

                        string[] fromMonthSplit = mskTuThang.Text.Split(new char[] { '/' });
                        // If the from text does not split into exactly two parts, the same-year
                        // check is skipped.
                        if (fromMonthSplit.Length == 2)
                        {
                            if (!fromMonthSplit[1].Equals(mskYear.Text))
                            {
                                frmMessage message = new frmMessage("0336", "3", "1", "Thông báo");
                                message.ShowDialog();
                                mskTuThang.Focus();
                                result = false;
                                return result;
                            }
                        }

                        if (menuID == "33")
                        {
                            // For menu 33 the end month must also fall in the year box's year,
                            // which keeps the whole range within that year.
                            if (!toDate.Year.ToString().Equals(mskYear.Text))
                            {
                                frmMessage message = new frmMessage("0435", "3", "1", "Thông báo");
                                message.ShowDialog();
                                mskTuThang.Focus();
                                result = false;
                                return result;
                            }
                        }
                    }
                    else
                    {
                        if (mskTuThang.Visible && mskDenThang.Visible)
                        {
                            if (menuID.Equals("35"))
                            {
                                DateTime ngayDauQuy;
                                DateTime ngayCuoiQuy;
                                DateTime tuNgay;
                                DateTime denNgay;

                                // Quarter bounds come from the quarter chosen in cbbQuy and the
                                // year box; a text that does not convert becomes 0.
                                ngayDauQuy = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0), 1, 1);
                                ngayCuoiQuy = GeneralFunctions.GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0), 1, 1);
                                tuNgay = ConvertHelpers.ConvertToDateTime("01/" + mskTuThang.Text, "dd/MM/yyyy");
                                denNgay = ConvertHelpers.ConvertToDateTime("01/" + mskDenThang.Text, "dd/MM/yyyy");
                                // Moves the end to the last day of its month, so 03/2023 becomes
                                // 31/03/2023 before it is compared with the quarter's last day.
                                denNgay = denNgay.AddMonths(1);
                                denNgay = denNgay.AddDays(-1);
                                if (DateTime.Compare(tuNgay, ngayDauQuy) < 0 || DateTime.Compare(denNgay, ngayCuoiQuy) > 0)
                                {
                                    frmMessage message = new frmMessage("0365", "3", "1", "Thông báo");
                                    message.ShowDialog();
                                    mskDenThang.Focus();
                                    result = false;
                                    return result;
                                }
                            }
                            else if (menuID != "A4" && menuID != "99" && menuID != "H6" && menuID != "Q4")
                            {
                                // The remaining menus, apart from A4, allow up to 15 months
                                // counted inclusively.
                                if (DateUtils.GetSoThang(mskTuThang.Text.Replace("/", ""), mskDenThang.Text.Replace("/", "")) + 1 > 15)
                                {
                                    frmMessage message = new frmMessage("0335", "3", "1", "Thông báo");
                                    message.ShowDialog();
                                    mskDenThang.Focus();
                                    result = false;
                                    return result;
                                }

                                string[] tuThangSplit = mskTuThang.Text.Split(new char[] { '/' });
                                if (tuThangSplit.Length == 2)
                                {
                                    // The year comparison is skipped when the year box does not
                                    // convert to a positive number, since ConvertToInt then yields
                                    // the default of 0.
                                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 0)
                                        if (!tuThangSplit[1].Equals(mskYear.Text))
                                        {
                                            frmMessage message = new frmMessage("0336", "3", "1", "Thông báo");
                                            message.ShowDialog();
                                            mskTuThang.Focus();
                                            result = false;
                                            return result;
                                        }
                                }
                            }
                        }
                    }

                    // The today checks run after whichever branch above completed without
                    // returning. A start month later than today's date is rejected for every menu
                    // that reaches this point.
                    if (fromDate > DateTime.Today)
                    {
                        frmMessage message = new frmMessage("0470", "3", "1", "Thông báo");
                        message.ShowDialog();
                        mskTuThang.Focus();
                        result = false;
                        return result;
                    }

                    if (toDate > DateTime.Today)
                    {
                        // Menus 28, G5 and G7 may end in a month later than today.
                        if (menuID != "28" && menuID != "G5" && menuID != "G7")
                        {
                            frmMessage message = new frmMessage("0471", "3", "1", "Thông báo");
                            message.ShowDialog();
                            mskDenThang.Focus();
                            result = false;
                            return result;
                        }
                    }

                    return result;
                }

                // Reached when the month panels are hidden, quarter-range mode is on or the menu
                // is excluded, so no month-range rule applies.
                return true;
            }
            catch (Exception exception)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exception);
                return result;
            }
        }

        /// <summary>
        /// Returns true when no date panel is visible or the entered parts form a valid date in a
        /// year of 2000 or later.
        /// </summary>
        private bool CheckNgayThangNam()
        {
            bool result = true;
            try
            {
                // These are the defaults for hidden parts, so with only the year panel visible the
                // parse tests 01/01/yyyy.
                string day = "01";
                string month = "01";
                if (!pnNgay.Visible && !pnThang.Visible && !pnNam.Visible)
                    return true;

                // Runs before the format checks, so an empty or non-numeric year converts to 0 and
                // is reported with message 0067.
                if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < 2000)
                {
                    frmMessage message = new frmMessage("0067", "3", "3", "Thông báo");
                    message.ShowDialog();
                    mskYear.Focus();
                    return false;
                }

                // An empty or hidden month box skips the IsMonth check and is left to the combined
                // parse below.
                if (mskMonth.Text.Trim().Length > 0 && mskMonth.Visible)
                {
                    if (!HTKKFormater.IsMonth(mskMonth.Text))
                    {
                        frmMessage message = new frmMessage("0062", "3", "3", "Thông báo");
                        message.ShowDialog();
                        mskMonth.Focus();
                        return false;
                    }
                }

                if (mskYear.Text.Trim().Length > 0 && mskYear.Visible)
                {
                    if (!HTKKFormater.IsYear(mskYear.Text))
                    {
                        frmMessage message = new frmMessage("0062", "3", "3", "Thông báo");
                        message.ShowDialog();
                        mskYear.Focus();
                        return false;
                    }
                }

                // The day and month boxes are read only when their panels are shown; otherwise the
                // "01" defaults stand.
                if (pnNgay.Visible)
                    day = mskDay.Text;

                if (pnThang.Visible)
                    month = mskMonth.Text;

                // Only the success flag is used and the parsed date is discarded. On failure focus
                // goes to the day box, whichever part caused the error.
                HTKKFormater.ConvertToDateTime(day + '/' + month + '/' + mskYear.Text, out result);
                if (!result)
                {
                    frmMessage message = new frmMessage("0071", "3", "1", "Thông báo");
                    message.ShowDialog();
                    mskDay.Focus();
                }

                return result;
            }
            catch (Exception exception)
            {
                // The method name is logged with the exception, and the caller receives the result
                // as it stood when the exception occurred.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exception);
                return result;
            }
        }
    }
}

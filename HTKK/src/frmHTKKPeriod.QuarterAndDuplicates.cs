/*
 * Handles the quarter part of the period form: choosing a quarter, coordinating the appendix check
 * column, validating required period fields, and searching saved XML returns for periods that
 * clash with the one being opened. Changing the quarter combo rewrites the from/to month boxes
 * and, for some period kinds, the from/to date boxes, then refreshes the appendix spread, the menu
 * "31" period and loadDMNN_01GTGT. The spread click handler enforces per-menu rules on which
 * appendix rows may be ticked together and keeps chkChonPhuLucKeKhaiAll in step with the column.
 * ExistTokhaiThangQuy and CheckKyKKTrung both list the *.xml files under HTKKConfig.DATAFILES plus
 * the current mst folder and decide only from file names. All handlers share the form fields
 * menuID and strKieuKy, which select which rules apply.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Web;
using TAX.HTKK.Utilities.Core;
using System.Xml.Schema;
using System.Reflection;
using System.Xml.XPath;
using FarPoint.Win.Spread.CellType;
using System.Data.SqlClient;
using TAX.HTKK.Business;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        /// <summary>
        /// Recomputes every period box derived from the selected quarter. Any exception is logged
        /// and swallowed, so boxes already set before the failure keep their new values.
        /// </summary>
        private void cbbQuy_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedIndex is zero-based, so 1 is added to get the quarter number. The month
                // returned is padded to two digits and joined to the year text with "/", so month
                // 4 becomes "04/" followed by mskYear.Text.
                mskTuThang.Text = GeneralFunctions.QuarterToFirstMonth(cbbQuy.SelectedIndex + 1).ToString().PadLeft(2, '0') + "/" + mskYear.Text;
                mskDenThang.Text = GeneralFunctions.QuarterToLastMonth(cbbQuy.SelectedIndex + 1).ToString().PadLeft(2, '0') + "/" + mskYear.Text;

                //Ngay của 32 mẫu tờ khai 15 , 20
                if (strKieuKy == "32" || strKieuKy == "15" || strKieuKy == "20" || strKieuKy == "7")
                {
                    // These hold month numbers despite the str prefix, and feed the DateTime
                    // constructors below.
                    int strTuThang = GeneralFunctions.QuarterToFirstMonth(cbbQuy.SelectedIndex + 1);
                    int strDenThang = GeneralFunctions.QuarterToLastMonth(cbbQuy.SelectedIndex + 1);
                    int iNam;
                    // When the year text is not a whole number, the from/to date boxes keep their
                    // previous values while the month boxes above were already updated.
                    if (int.TryParse(mskYear.Text.Trim(),
                            out iNam))
                    {
                        var ngayBatDau = new DateTime(iNam, strTuThang, 1);
                        // The end date is the last day of the quarter's final month, taken from
                        // DateTime.DaysInMonth, so a final month of 6 gives day 30 and a final
                        // month of 12 gives day 31.
                        var ngayKetThuc = new DateTime(iNam, strDenThang, DateTime.DaysInMonth(iNam, strDenThang));
                        mskTuNgay.Text = ngayBatDau.ToString("dd/MM/yyyy");
                        mskDenNgay.Text = ngayKetThuc.ToString("dd/MM/yyyy");
                    }
                }
                // Kind "38" reads the quarter from cbbQuy.Text rather than SelectedIndex. It calls
                // setQuyByNgayBatDauTC only when both the quarter text and the year text convert
                // to positive integers; 0 is the fallback when they do not convert.
                if (strKieuKy == "38")
                {
                    if (ConvertHelpers.ConvertToInt(cbbQuy.Text, 0) > 0 && ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 0)
                        setQuyByNgayBatDauTC(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0));
                }

                // The appendix spread is rebuilt only while its panel is shown. A hidden panel
                // keeps stale rows until another event reloads it.
                if (this.pnVT2_PhuLucKeKhai.Visible)
                {
                    this.LoadPhuLucSpread();
                }

                // Menu "31" also reruns Period_31 from the combo's MouseLeave and Leave handlers,
                // so it runs more than once per user choice.
                if (menuID == "31")
                {
                    Period_31();
                }
                // Runs for every quarter change, whatever strKieuKy or menuID is.
                loadDMNN_01GTGT();
           }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Runs after a check cell in axfpsPhuLuc is clicked. It applies menu-specific exclusivity
        /// or locking rules to column 0, then sets chkChonPhuLucKeKhaiAll from the clicked column.
        /// Every cell Value is read through ToString, so a null cell throws and ends in the catch
        /// with only a log entry.
        /// </summary>
        private void axfpsPhuLuc_ButtonClicked(object sender, EditorNotifyEventArgs e)
        {
            try
            {
                // Ends as the index of the last row whose cell reads "true", or -1 when none does.
                // The single-choice branch for menus 13/14/62 uses it.
                int check = -1;
                int checkAll = 2; // 1: All check ; 0: All uncheck ; 2: Neu BKTH dang chon tren spread
                // Stops at the first "false", leaving checkAll 0. If every row is "true" it ends
                // at 1. It stays 2 only when the sheet has no rows.
                for (int i = 0; i < axfpsPhuLuc.ActiveSheet.RowCount; i++)
                {
                    if (axfpsPhuLuc.ActiveSheet.Cells[i, e.Column].Value.ToString().ToLower() == "false")
                    {
                        checkAll = 0;
                        break;
                    }
                    else
                    {
                        checkAll = 1;
                    }
                }

                for (int i = 0; i < axfpsPhuLuc.ActiveSheet.RowCount; i++)
                {
                    if (axfpsPhuLuc.ActiveSheet.Cells[i, e.Column].Value.ToString().ToLower() == "true")
                    {
                        check = i;
                    }
                }

                // For menus 18 and 68, rows 0 and 1 exclude each other. Clicking row 1 clears row
                // 0, and clicking any other row clears row 1. Column 0 is written even when
                // e.Column is a different column.
                if (menuID.Equals("18") || menuID.Equals("68"))
                {
                    chkChonPhuLucKeKhaiAll.Enabled = false;
                    if (e.Row == 1)
                    {
                        axfpsPhuLuc.ActiveSheet.Cells[0, 0].Value = false;
                    }
                    else
                    {
                        axfpsPhuLuc.ActiveSheet.Cells[1, 0].Value = false;
                    }
                }
                else if ("78,53,54,58,A1,H1,A8,H8,A2,A5,A6,B3,B4,B5".Contains(menuID))
                {
                    chkChonPhuLucKeKhaiAll.Enabled = false;
                    // Rows 1 and 2 exclude each other. Ticking one clears the other, but only
                    // while the other cell is unlocked, so a row locked elsewhere keeps its value.
                    if (e.Row == 1)
                    {
                        if (!axfpsPhuLuc.ActiveSheet.Cells[2, 0].Locked)
                        {
                            if (axfpsPhuLuc.ActiveSheet.Cells[1, 0].Value.ToString().ToLower() == "true")
                            {
                                axfpsPhuLuc.ActiveSheet.Cells[2, 0].Value = false;
                            }
                        }
                    }
                    else if (e.Row == 2)
                    {
                        if (!axfpsPhuLuc.ActiveSheet.Cells[1, 0].Locked)
                        {
                            if (axfpsPhuLuc.ActiveSheet.Cells[2, 0].Value.ToString().ToLower() == "true")
                            {
                                axfpsPhuLuc.ActiveSheet.Cells[1, 0].Value = false;
                            }
                        }
                    }
                }
                else if (menuID.Equals("13") || menuID.Equals("14") || menuID.Equals("62"))
                {
                    // Single-choice mode: only the checked row stays editable and all others are
                    // locked. For example, with check = 3 only row 3 is unlocked; with nothing
                    // ticked (check = -1) every row is unlocked again so a new choice can be made.
                    chkChonPhuLucKeKhaiAll.Enabled = false;

                    for (int i = 0; i < axfpsPhuLuc.ActiveSheet.RowCount; i++)
                    {
                        if (i == check || check == -1)
                        {
                            axfpsPhuLuc.ActiveSheet.Cells[i, 0].Locked = false;
                        }
                        else
                        {
                            axfpsPhuLuc.ActiveSheet.Cells[i, 0].Locked = true;
                        }
                    }
                }
                else
                {
                    // Default menus: 2 (no rows) disables and ticks the select-all box, 1 (all
                    // ticked) enables and ticks it, and 0 (some unticked) enables and clears it.
                    if (checkAll == 2)
                    {
                        chkChonPhuLucKeKhaiAll.Enabled = false;
                        chkChonPhuLucKeKhaiAll.Checked = true;
                    }
                    else if (checkAll == 1)
                    {
                        chkChonPhuLucKeKhaiAll.Enabled = true;
                        chkChonPhuLucKeKhaiAll.Checked = true;
                    }
                    else
                    {
                        chkChonPhuLucKeKhaiAll.Enabled = true;
                        chkChonPhuLucKeKhaiAll.Checked = false;
                    }
                }


                //Check/UnCheck khi có thay đổi
                if (axfpsPhuLuc.ActiveSheet.Cells[e.Row, e.Column].Value.ToString().ToLower() == "false")
                {
                    // This final pass runs after every branch above and overrides any Checked
                    // value they set. The box ends ticked only if no cell in the clicked column
                    // reads "false".
                    chkChonPhuLucKeKhaiAll.Checked = false;
                    return;
                }
                else
                {
                    // Rescans the whole clicked column because the clicked cell alone being true
                    // does not mean every row is ticked.
                    for (int i = 0; i < axfpsPhuLuc.ActiveSheet.RowCount; i++)
                        if (axfpsPhuLuc.ActiveSheet.Cells[i, e.Column].Value.ToString().ToLower() == "false")
                        {
                            chkChonPhuLucKeKhaiAll.Checked = false;
                            return;
                        }

                    chkChonPhuLucKeKhaiAll.Checked = true;
                    return;
                } //End Check/UnCheck khi có thay đổi
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Pushes the select-all box's new state to every appendix row through
        /// axfpsPhuLucSetAllValues. The spread click handler handles the reverse direction.
        /// </summary>
        private void chkChonPhuLucKeKhaiAll_Click(object sender, EventArgs e)
        {
            try
            {
                if (chkChonPhuLucKeKhaiAll.Checked)
                    axfpsPhuLucSetAllValues(true);
                else
                    axfpsPhuLucSetAllValues(false);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Reruns the menu "31" period logic when the pointer leaves the combo, in addition to
        /// running it on selection change.
        /// </summary>
        private void cbbQuy_MouseLeave(object sender, EventArgs e)
        {
            if (menuID == "31")
            {
                Period_31();
            }
        }

        /// <summary>
        /// Same as the MouseLeave handler, for keyboard focus leaving the combo.
        /// </summary>
        private void cbbQuy_Leave(object sender, EventArgs e)
        {
            if (menuID == "31")
            {
                Period_31();
            }
        }

        /// <summary>
        /// Checks the period inputs in a fixed order and stops at the first visible one that is
        /// empty. It shows message "0017" in a modal frmMessage, moves focus there and returns
        /// false. Hidden controls are skipped, so a form showing none of them returns true.
        /// Changing the order changes which field the user is sent to first.
        /// </summary>
        private bool ValidateBaseControl()
        {
            if (this.mskMonth.Text.Trim().Length == 0 && this.mskMonth.Visible)
            {
                frmMessage frm = new frmMessage("0017",
                                                "3",
                                                "1",
                                                "Thông báo");
                frm.ShowDialog();
                this.mskMonth.Focus();
                return false;
            }
            else if (this.cbbQuy.Text.Length == 0 && this.cbbQuy.Visible)
            {
                frmMessage frm = new frmMessage("0017",
                                                "3",
                                                "1",
                                                "Thông báo");
                frm.ShowDialog();
                this.cbbQuy.Focus();
                return false;
            }
            else if (this.mskDay.Text.Trim().Length == 0 && this.mskDay.Visible)
            {
                frmMessage frm = new frmMessage("0017",
                                                "3",
                                                "1",
                                                "Thông báo");
                frm.ShowDialog();
                this.mskDay.Focus();
                return false;
            }
            else if (this.mskYear.Text.Trim().Length == 0 && this.mskYear.Visible)
            {
                frmMessage frm = new frmMessage("0017",
                                                "3",
                                                "1",
                                                "Thông báo");
                frm.ShowDialog();
                this.mskYear.Focus();
                return false;
            }

            else if (this.mskTuNgay.Text.Trim().Length == 0 && this.mskTuNgay.Visible)
            {
                frmMessage frm = new frmMessage("0017",
                                                "3",
                                                "1",
                                                "Thông báo");
                frm.ShowDialog();
                this.mskTuNgay.Focus();
                return false;
            }
            else if (this.mskDenNgay.Text.Trim().Length == 0 && this.mskDenNgay.Visible)
            {
                frmMessage frm = new frmMessage("0017",
                                                "3",
                                                "1",
                                                "Thông báo");
                frm.ShowDialog();
                this.mskDenNgay.Focus();
                return false;
            }
            else if (this.mskTuThang.Text.Trim().Length == 0 && this.mskTuThang.Visible)
            {
                frmMessage frm = new frmMessage("0017",
                                                "3",
                                                "1",
                                                "Thông báo");
                frm.ShowDialog();
                this.mskTuThang.Focus();
                return false;
            }
            else if (this.mskDenThang.Text.Trim().Length == 0 && this.mskDenThang.Visible)
            {
                frmMessage frm = new frmMessage("0017",
                                                "3",
                                                "1",
                                                "Thông báo");
                frm.ShowDialog();
                this.mskDenThang.Focus();
                return false;
            }
            else if (this.txtLan.Text.Trim().Length == 0 && this.txtLan.Visible)
            {
                frmMessage frm = new frmMessage("0017",
                                                "3",
                                                "1",
                                                "Thông báo");
                frm.ShowDialog();
                this.txtLan.Focus();
                return false;
            }
            else if (this.txtLanXuatBan.Text.Trim().Length == 0 && this.txtLanXuatBan.Visible)
            {
                frmMessage frm = new frmMessage("0017",
                                                "3",
                                                "1",
                                                "Thông báo");
                frm.ShowDialog();
                this.txtLanXuatBan.Focus();
                return false;
            }
            else
                return true;
        }
        /// <summary>
        /// Reports whether a return already exists for an overlapping period of the other
        /// granularity. With isThang true it looks for the quarterly file that contains the given
        /// month; otherwise it looks for any of the three monthly files in the given quarter. Any
        /// exception is logged and false is returned.
        /// </summary>
        private bool ExistTokhaiThangQuy(string sDataFile, bool isThang, HTKKPeriodInfo periodInfo)
        {
            bool bExist = false;
            string strTieuMucah = "";
            // The extra name segment is used only when the year converts to 2021 or later. A year
            // that does not convert becomes 0 and skips it. Menus 01/D1/I5 take
            // TieuMucHachToanVal, 02/D2 take MaHSDuAnDT, and 71/D4 take ThuHo. All other menus
            // leave the segment empty.
            if (!(ConvertHelpers.ConvertToInt(periodInfo.Nam, 0) < 2021))
            {
                if (periodInfo.menuID.Equals("01") || periodInfo.menuID.Equals("D1") || periodInfo.menuID.Equals("I5"))
                {
                    strTieuMucah = periodInfo.TieuMucHachToanVal;
                }
                if (periodInfo.menuID.Equals("02") || periodInfo.menuID.Equals("D2"))
                {
                    strTieuMucah = periodInfo.MaHSDuAnDT;
                }
                if (periodInfo.menuID.Equals("71") || periodInfo.menuID.Equals("D4"))
                {
                    strTieuMucah = periodInfo.ThuHo;
                }
            }
            try
            {
                string strThang = periodInfo.Thang;
                int strQuy = ConvertHelpers.ConvertToInt(periodInfo.Quy, 0);
                string strNam = periodInfo.Nam;
                string strFile1 = "", strFile2 = "", strFile3 = "";
                // Directory.GetFiles is inside the try, so a missing mst folder is logged and
                // reported as "no file exists".
                string strDataDir = HTKKConfig.DATAFILES + "\\" +
                                WinSettings.HTKKHeaderInfo.mst;
                string[] strFileList = Directory.GetFiles(strDataDir, "*.xml");
                if (isThang)
                {
                    // Names are built as sDataFile, then "_" plus the GetNameNopTheoTinhCQT value
                    // when it is non-empty, then "_" plus the sub-key when present, then the
                    // period, then "_" plus VersionXML with its dots removed. In monthly mode the
                    // period is "Q0n" plus the year.
                    if (strTieuMucah.Equals(""))
                    {
                        if (strThang.Equals("01") || strThang.Equals("02") || strThang.Equals("03"))
                        {
                            strFile1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_Q01" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else if (strThang.Equals("04") || strThang.Equals("05") || strThang.Equals("06"))
                        {
                            strFile1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_Q02" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else if (strThang.Equals("07") || strThang.Equals("08") || strThang.Equals("09"))
                        {
                            strFile1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_Q03" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else
                        {
                            // Any month text outside "01".."09", including an unexpected format,
                            // falls through to Q04.
                            strFile1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_Q04" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                    }
                    else
                    {
                        if (strThang.Equals("01") || strThang.Equals("02") || strThang.Equals("03"))
                        {
                            strFile1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + strTieuMucah + "_" + "Q01" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else if (strThang.Equals("04") || strThang.Equals("05") || strThang.Equals("06"))
                        {
                            strFile1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + strTieuMucah + "_" + "Q02" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else if (strThang.Equals("07") || strThang.Equals("08") || strThang.Equals("09"))
                        {
                            strFile1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + strTieuMucah + "_" + "Q03" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else
                        {
                            strFile1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + strTieuMucah + "_" + "Q04" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                    }
                }
                else
                {
                    if (strTieuMucah.Equals(""))
                    {
                        // In quarterly mode three monthly names are built with the period written
                        // as "MM" plus the year. A quarter that is not 1, 2 or 3 (including 0 when
                        // Quy does not convert) falls through to months 10-12.
                        if (strQuy == 1)
                        {
                            strFile1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + "01" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                            strFile2 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + "02" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                            strFile3 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + "03" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else if (strQuy == 2)
                        {
                            strFile1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + "04" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                            strFile2 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + "05" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                            strFile3 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + "06" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else if (strQuy == 3)
                        {
                            strFile1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + "07" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                            strFile2 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + "08" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                            strFile3 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + "09" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else
                        {
                            strFile1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + "10" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                            strFile2 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + "11" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                            strFile3 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + "12" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                    }
                    else
                    {
                        if (strQuy == 1)
                        {
                            strFile1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + strTieuMucah + "_" + "01" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                            strFile2 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + strTieuMucah + "_" + "02" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                            strFile3 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + strTieuMucah + "_" + "03" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else if (strQuy == 2)
                        {
                            strFile1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + strTieuMucah + "_" + "04" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                            strFile2 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + strTieuMucah + "_" + "05" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                            strFile3 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + strTieuMucah + "_" + "06" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else if (strQuy == 3)
                        {
                            strFile1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + strTieuMucah + "_" + "07" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                            strFile2 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + strTieuMucah + "_" + "08" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                            strFile3 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + strTieuMucah + "_" + "09" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else
                        {
                            strFile1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + strTieuMucah + "_" + "10" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                            strFile2 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + strTieuMucah + "_" + "11" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                            strFile3 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + strTieuMucah + "_" + "12" + strNam + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                    }
                }

                // Matching is by substring on the full path. IndexOf > 0 requires the name to
                // appear after position 0, which the leading directory path satisfies. Any file
                // whose path contains the built name counts, including names with extra text after
                // the version.
                for (int i = 0; i < strFileList.Length; i++)
                {
                    if (isThang)
                    {
                        if (strFileList[i].IndexOf(strFile1) > 0)
                        {
                            bExist = true;
                            break;
                        }
                    }
                    else
                    {
                        // In quarterly mode one monthly file from any of the three months is
                        // enough to report a clash.
                        if (strFileList[i].IndexOf(strFile1) > 0 || strFileList[i].IndexOf(strFile2) > 0 || strFileList[i].IndexOf(strFile3) > 0)
                        {
                            bExist = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name,
                             ex);
            }
            return bExist;

        }

        /// <summary>
        /// Decides whether a saved file for the same form prefix covers a month range that overlaps
        /// TuThang..DenThang in year Nam, using only fixed character offsets in the file name. The
        /// first file that yields a decision stops the scan. Errors are logged and reported as no
        /// overlap.
        /// </summary>
        private bool CheckKyKKTrung(string sDataFile, HTKKPeriodInfo periodInfo)
        {
            bool trung = false;
            try
            {
                string TuThang = periodInfo.TuThang;
                string DenThang = periodInfo.DenThang;
                string nam = periodInfo.Nam;

                string strFilepath = HTKKConfig.DATAFILES + "\\" +
                    WinSettings.HTKKHeaderInfo.mst;

                string[] strFileList = Directory.GetFiles(strFilepath, "*.xml");
                string[] s;
                string file = "";
                string month = "", year = "";
                int tu, den;

                for (int i = 0; i < strFileList.Length; i++)
                {
                    // Strips the directory so the offsets below count from the start of the bare
                    // file name.
                    file = strFileList[i].Substring(strFileList[i].LastIndexOf('\\') + 1);
                    // The name must be longer than 26 characters. Its text minus the last 27
                    // characters must equal sDataFile exactly, so the suffix after the prefix is
                    // always 27 characters long.
                    if (file.Length > 26)
                    {
                        if (sDataFile.Equals(file.Substring(0, file.Length - 27)))
                        {
                            // The 13 characters starting six past the prefix are split on "_". The
                            // first part is used as the lower bound and the second as the upper
                            // bound. For a 10-character prefix this reads characters 16 to 28.
                            s = file.Substring(sDataFile.Length + 6, 13).Split('_');
                            // When the split gives fewer than two parts, month and year keep the
                            // values from the previous file, or stay empty for the first file.
                            if (s != null && s.Length > 1)
                            {
                                month = s[0]; year = s[1];
                            }

                            // Only the sign of each DateUtils.GetSoThang result is used below,
                            // with the "/" removed from the requested bounds so they match the
                            // file-name form.
                            tu = DateUtils.GetSoThang(TuThang.Replace("/", ""), month);
                            den = DateUtils.GetSoThang(year, DenThang.Replace("/", ""));

                            // When both results are zero the scan stops with no overlap, even if
                            // later files might overlap.
                            if (tu == 0 && den == 0)
                            {
                                trung = false;
                                break;
                            }
                            else if (tu * den > 0 && file.Substring(sDataFile.Length + 1, 4).Equals(nam))
                            {
                                trung = true;
                                break;
                            }
                            else
                            {
                                // A product of zero or less means the two results differ in sign
                                // or one is zero. This is taken as TuThang lying within the file's
                                // range, again only when the four-character field matches Nam.
                                tu = DateUtils.GetSoThang(TuThang.Replace("/", ""), month);
                                den = DateUtils.GetSoThang(TuThang.Replace("/", ""), year);
                                if (tu * den <= 0 && file.Substring(sDataFile.Length + 1, 4).Equals(nam))
                                {
                                    trung = true;
                                    break;
                                }

                                // Same test for DenThang, so the requested range also clashes when
                                // its end falls inside the file's range.
                                tu = DateUtils.GetSoThang(DenThang.Replace("/", ""), month);
                                den = DateUtils.GetSoThang(DenThang.Replace("/", ""), year);
                                if (tu * den <= 0 && file.Substring(sDataFile.Length + 1, 4).Equals(nam))
                                {
                                    trung = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name,
                             ex);
                // An exception, such as a name shorter than the fixed offsets, is treated as "no
                // overlap" rather than blocking the user.
                trung = false;
            }
            return trung;
        }
    }
}

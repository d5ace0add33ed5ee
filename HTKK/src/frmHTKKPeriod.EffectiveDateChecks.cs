/*
 * Validates a tax-return period chosen on the period form by comparing the selected year, month,
 * quarter, day or from/to dates held in an HTKKPeriodInfo against fixed cutoff dates chosen by
 * menu ID and period kind. Each of the four checks runs its rules in order and stops at the first
 * failure, showing a modal frmMessage with a message code and returning false. If no rule fails it
 * returns true, except CheckPeriodBctc, which takes its final answer from
 * WinDoWorkEvent.CheckChonPlBctc. Any exception, such as a malformed date or a null field, is
 * logged through HTKKFile.Log and the method then returns true, because the flag is only set false
 * right before an early return. Dates are written day/month/year, so "01/04/2016" is 1 April 2016.
 */
#region Using directives

using System;
using System.Reflection;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Entity;

#endregion

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        #region "Kiểm tra hệ lụy tờ khai"

        /// <summary>
        /// Checks a financial-statement period. Blocks are chosen by substring tests on comma
        /// lists, so a menu ID can fall into several blocks (C1 to C5 are in two) and each matching
        /// block runs in turn; the spread is only passed on to CheckChonPlBctc at the end.
        /// </summary>
        private bool CheckPeriodBctc(HTKKPeriodInfo periodInfo, FarPoint.Win.Spread.FpSpread winFpSpread)
        {
            bool chkp = true;
            try
            {
                string nam = periodInfo.Nam;
                string tuNgay = periodInfo.TuNgay;
                string[] arrtungay = tuNgay.Split('/');
                string denNgay = periodInfo.DenNgay;
                string[] arrdenngay = denNgay.Split('/');
                string menuid = periodInfo.menuID;
                // startDate is a member of the form, not of periodInfo; it is compared with the
                // fiscal year end and, for C1 to C5, with the period start.
                string firstDate = startDate;
                string firstDateOfYear = WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh;
                //Tính ngày cuối năm để so sánh với ngày bắt đầu kỳ kế toán, do kỳ kế toán có thể là T10 năm trước đến T9 năm sau
                int dateStartYear;
                int monthStartYear;
                // The fiscal year start setting is read as two parts, month first then day; any
                // other shape, including an empty setting, falls back to 1 January.
                string[] arrstrFirstDateOfYear = firstDateOfYear.Split('/');
                if (arrstrFirstDateOfYear.Length == 2)
                {
                    monthStartYear = ConvertHelpers.ConvertToInt(arrstrFirstDateOfYear[0]);
                    dateStartYear = ConvertHelpers.ConvertToInt(arrstrFirstDateOfYear[1]);
                }
                else
                {
                    monthStartYear = 1;
                    dateStartYear = 1;
                }

                // The chosen year, the day and the month of the fiscal start are passed in that
                // order; the result is compared with startDate below.
                DateTime lastDateOfYearStart = GeneralFunctions.NgayCuoiNamTaiChinh(ConvertHelpers.ConvertToInt(nam), dateStartYear, monthStartYear);
                // String.Contains tests for a substring of the list text, not for an exact list
                // item.
                if ("78,58".Contains(menuid))//BCTC QUY 2,3,4,1
                {
                    // Rejects with 0431 when startDate falls after the fiscal year end computed
                    // above.
                    if (ConvertHelpers.ConvertToDateTime(firstDate).CompareTo(lastDateOfYearStart) > 0)
                    {
                        frmMessage frm = new frmMessage("0431", "3", "3", "Thông báo");
                        frm.ShowDialog();
                        chkp = false;
                        return chkp;
                    }
                    // arrtungay[2] and arrdenngay[2] are the year parts of the from and to dates,
                    // and the chosen year must lie between them inclusive. A date without three
                    // parts throws here, which is logged and lets the method return true.
                    if (ConvertHelpers.ConvertToInt(nam) < ConvertHelpers.ConvertToInt(arrtungay[2]) || ConvertHelpers.ConvertToInt(nam) > ConvertHelpers.ConvertToInt(arrdenngay[2]))
                    {
                        frmMessage frm = new frmMessage("0396", "3", "3", "Thông báo");
                        frm.ShowDialog();
                        chkp = false;
                        return chkp;
                    }
                    // Only LT or KL is accepted; a null value throws and ends in the
                    // logged-exception path.
                    if (!(periodInfo.DoanhNghiepHoatDongLienTuc.Equals("LT") || periodInfo.DoanhNghiepHoatDongLienTuc.Equals("KL")))
                    {
                        frmMessage frm = new frmMessage("0397", "3", "3", "Thông báo");
                        frm.ShowDialog();
                        chkp = false;
                        return chkp;
                    }
                    //Check kỳ kế toán mà chuyển đổi tần suất từ quý sang tháng
                    int monthStep = (ConvertHelpers.ConvertToDateTime(denNgay).Year - ConvertHelpers.ConvertToDateTime(tuNgay).Year) * 12 + (ConvertHelpers.ConvertToDateTime(denNgay).Month - ConvertHelpers.ConvertToDateTime(tuNgay).Month) + 1;
                    // monthStep counts months inclusively: 01/10/2020 to 31/12/2021 gives 1 * 12 +
                    // 2 + 1 = 15. A 13 to 15 month period starting in October must be declared
                    // under the year after its start year, here 2021, otherwise 0476 is shown.
                    if (monthStep > 12 && monthStep <= 15 && ConvertHelpers.ConvertToDateTime(tuNgay).Month == 10 && ConvertHelpers.ConvertToInt(nam) !=  (ConvertHelpers.ConvertToDateTime(tuNgay).Year + 1))
                    {
                        frmMessage frm2 = new frmMessage("0476", "3", "3", "Thông báo");
                        frm2.ShowDialog();
                        chkp = false;
                        return chkp;
                    }
                    // A period of 12 months or less must be declared under its own start year,
                    // e.g. 01/01/2021 to 31/12/2021 gives 12 and needs year 2021. Periods over 15
                    // months, or 13 to 15 months not starting in October, pass both rules.
                    if (monthStep <= 12 && ConvertHelpers.ConvertToInt(nam) != ConvertHelpers.ConvertToDateTime(tuNgay).Year)
                    {
                        frmMessage frm2 = new frmMessage("0477", "3", "3", "Thông báo");
                        frm2.ShowDialog();
                        chkp = false;
                        return chkp;
                    }
                } 
                //BCTC Tháng Quý Năm
                if ("C1,C2,C3,C4,C5".Contains(menuid))
                {
                    // For C1 to C5 the period may not start before startDate.
                    if (ConvertHelpers.ConvertToDateTime(firstDate).CompareTo(ConvertHelpers.ConvertToDateTime(tuNgay)) > 0)
                    {
                        // The text of message 0441 is read from the XML message table so the start
                        // date can be appended; the longer frmMessage constructor below receives
                        // the finished text instead of a code. A missing node throws and is
                        // logged.
                        string msg = WinSettings.XmlMessage.SelectNodes("/Message/Infor[@ID='0441']")[0].Attributes["Msg"].Value;
                        frmMessage frm = new frmMessage("", msg + " " + firstDate, "3", "3", "Thông báo");
                        frm.ShowDialog();
                        chkp = false;
                        return chkp;
                    }
                }
                //BCTC tháng, quý, năm
                if ("53,54,B3,B4,A2,A5,A6,A7,C1,C2,C3,C4,C5".Contains(menuid))
                {
                    // Same year-range and monthStep rules as the 78/58 block, without the
                    // startDate and LT/KL checks.
                    if (ConvertHelpers.ConvertToInt(nam) < ConvertHelpers.ConvertToInt(arrtungay[2]) || ConvertHelpers.ConvertToInt(nam) > ConvertHelpers.ConvertToInt(arrdenngay[2]))
                    {
                        frmMessage frm = new frmMessage("0396", "3", "3", "Thông báo");
                        frm.ShowDialog();
                        chkp = false;
                        return chkp;
                    }
                    //Check kỳ kế toán mà chuyển đổi tần suất từ quý sang tháng
                    int monthStep = (ConvertHelpers.ConvertToDateTime(denNgay).Year - ConvertHelpers.ConvertToDateTime(tuNgay).Year) * 12 + (ConvertHelpers.ConvertToDateTime(denNgay).Month - ConvertHelpers.ConvertToDateTime(tuNgay).Month) + 1;
                    if (monthStep > 12 && monthStep <= 15 && ConvertHelpers.ConvertToDateTime(tuNgay).Month == 10 && ConvertHelpers.ConvertToInt(nam) != (ConvertHelpers.ConvertToDateTime(tuNgay).Year + 1))
                    {
                        frmMessage frm2 = new frmMessage("0476", "3", "3", "Thông báo");
                        frm2.ShowDialog();
                        chkp = false;
                        return chkp;
                    }
                    if (monthStep <= 12 && ConvertHelpers.ConvertToInt(nam) != ConvertHelpers.ConvertToDateTime(tuNgay).Year)
                    {
                        frmMessage frm2 = new frmMessage("0477", "3", "3", "Thông báo");
                        frm2.ShowDialog();
                        chkp = false;
                        return chkp;
                    }
                }
                //BCTC năm
                if (menuid.Equals("69"))
                {
                    // Menu 69 accepts only years before 2015; menus 22 and 19 below do the same
                    // with 2016 and 2018.
                    if (!(ConvertHelpers.ConvertToInt(nam) < 2015))
                    {
                        frmMessage frm = new frmMessage("0358", "3", "3", "Thông báo");
                        frm.ShowDialog();
                        chkp = false;
                        return chkp;
                    }
                }
                //BCTC QUÝ
                if (menuid.Equals("22"))
                {
                    if (!(ConvertHelpers.ConvertToInt(nam) < 2016))
                    {
                        frmMessage frm = new frmMessage("0494", "3", "3", "Thông báo");
                        frm.ShowDialog();
                        chkp = false;
                        return chkp;
                    }
                }

                //BCTC THÁNG
                if (menuid.Equals("19"))
                {
                    if (!(ConvertHelpers.ConvertToInt(nam) < 2018))
                    {
                        frmMessage frm = new frmMessage("0501", "3", "3", "Thông báo");
                        frm.ShowDialog();
                        chkp = false;
                        return chkp;
                    }
                }

                // Reached only when no rule above failed; its result becomes the return value.
                chkp = WinDoWorkEvent.CheckChonPlBctc(periodInfo, winFpSpread);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
            return chkp;
        }

        /// <summary>
        /// Rejects periods earlier than cutoffs for menus 08, 40, 21, 44, 42 and 46; any other menu
        /// ID passes unchecked.
        /// </summary>
        private bool CheckHLToKhaiDKTT36(HTKKPeriodInfo periodInfo)
        {
            bool chkhl = true;
            try
            {
                string kieuky = periodInfo.KieuKy;
                string menuid = periodInfo.menuID;
                string nam = periodInfo.Nam;
                string thang = periodInfo.Thang;
                string ngay = periodInfo.Ngay;
                string quy = periodInfo.Quy;
                // This 01/01/2016 cutoff serves menus 08, 40, 44 and the yearly branch of 42 and
                // 46.
                string TanSuat = "01/01/2016";
                DateTime dTungay = ConvertHelpers.ConvertToDateTime(TanSuat);

                // Monthly periods compare the first of the chosen month; any other period kind
                // builds a full date from Nam, Thang and Ngay, and if those parts do not form a
                // valid date the DateTime constructor throws and the exception is logged.
                if (menuid.Equals("08") || menuid.Equals("40"))
                {
                    if (kieuky.Equals("M"))
                    {
                        // Example: month 12 of 2015 gives 01/12/2015, earlier than 01/01/2016, so
                        // 0424 is shown; month 1 of 2016 is equal and passes, since only a
                        // strictly later cutoff rejects.
                        if (DateTime.Compare(dTungay, new DateTime(ConvertHelpers.ConvertToInt(nam), ConvertHelpers.ConvertToInt(thang), 1)) > 0)
                        {
                            frmMessage frm = new frmMessage("0424", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            chkhl = false;
                            return chkhl;
                        }
                    }
                    else
                    {
                        if (dTungay.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(nam), ConvertHelpers.ConvertToInt(thang), ConvertHelpers.ConvertToInt(ngay))) > 0)
                        {
                            frmMessage frm = new frmMessage("0423", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            chkhl = false;
                            return chkhl;
                        }
                    }
                }

                if (menuid.Equals("21"))
                {
                    // Menu 21 uses its own cutoff; reassigning dTungay does not affect the later
                    // blocks because they test other menu IDs.
                    dTungay = ConvertHelpers.ConvertToDateTime("11/11/2016");
                    if (dTungay.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(nam), ConvertHelpers.ConvertToInt(thang), ConvertHelpers.ConvertToInt(ngay))) > 0)
                    {
                        frmMessage frm = new frmMessage("0462", "3", "3", "Thông báo");
                        frm.ShowDialog();
                        chkhl = false;
                        return chkhl;
                    }
                }

                if (menuid.Equals("44"))
                {
                    // Only the year matters: any year before 2016 is rejected with 0425.
                    if (dTungay.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(nam), 1, 1)) > 0)
                    {
                        frmMessage frm = new frmMessage("0425", "3", "3", "Thông báo");
                        frm.ShowDialog();
                        chkhl = false;
                        return chkhl;
                    }
                }


                if (menuid.Equals("42") || menuid.Equals("46"))
                {
                    if (kieuky.Equals("Y"))
                    {
                        if (dTungay.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(nam), 1, 1)) > 0)
                        {
                            frmMessage frm = new frmMessage("0425", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            chkhl = false;
                            return chkhl;
                        }
                    }
                    else
                    {
                        // The quarter is turned into its first month. For example, quy 2 in 2016
                        // gives 01/04/2016, which is compared with this cutoff.
                        dTungay = ConvertHelpers.ConvertToDateTime("01/04/2016");
                        // Example: quy 1 of 2016 gives month (1 - 1) * 3 + 1 = 1, so 01/01/2016 is
                        // before the cutoff and 0426 is shown.
                        if (dTungay.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(nam), (ConvertHelpers.ConvertToInt(quy) - 1) * 3 + 1, 1)) > 0)
                        {
                            frmMessage frm = new frmMessage("0426", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            chkhl = false;
                            return chkhl;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
            return chkhl;
        }

        /// <summary>
        /// Uses three tilde-delimited lists, so a menu ID must match a whole item. The first list
        /// mostly rejects periods before 2022, the second rejects periods from 2022 on and the
        /// third rejects periods from 2021 on; an ID in several lists must pass each in order.
        /// </summary>
        private bool CheckHLToKhaiTT80(HTKKPeriodInfo periodInfo)
        {
            bool chkhl = true;
            try
            {
                string kieuky = periodInfo.KieuKy;
                string menuid = periodInfo.menuID;
                string nam = periodInfo.Nam;
                string thang = periodInfo.Thang;
                string ngay = periodInfo.Ngay;
                string quy = periodInfo.Quy;
                // TanSuat is the 2022 cutoff used by the first two lists; TanSuat2 is the 2021
                // cutoff used by the third.
                string TanSuat = "01/01/2022";
                string TanSuat2 = "01/01/2021";

                string NgayBatDau_S = periodInfo.TuNgay;
                string NgayKetThuc_S = periodInfo.DenNgay;

                DateTime dTungay = ConvertHelpers.ConvertToDateTime(TanSuat);
                DateTime ngaybatdau2022to2021 = ConvertHelpers.ConvertToDateTime(TanSuat2);
                // The list tests use menuID, a class member, rather than the local menuid read
                // from periodInfo.
                if ("~G5~G6~G7~G8~G9~L1~L2~L3~L4~L5~L6~L7~L8~L9~T8~T9~H2~H4~D1~D2~D3~D4~D5~D6~T2~T3~T4~T5~T6~T7~I1~I2~I3~I4~I7~I8~I9~J1~J5~J6~J7~J8~J9~M8~M9~K2~K3~K4~K5~K7~N2~N8~B8~B9~C7~C9~C6~C8~J3~D7~D8~D9~E1~E2~E3~E4~E5~E6~E7~E8~J2~J4~E9~".Contains("~" + menuID + "~"))
                {
                    if (kieuky.Equals("M"))
                    {
                        if (DateTime.Compare(dTungay, new DateTime(ConvertHelpers.ConvertToInt(nam), ConvertHelpers.ConvertToInt(thang), 1)) > 0)
                        {
                            frmMessage frm = new frmMessage("0577", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            chkhl = false;
                            return chkhl;
                        }
                    }
                    else if (kieuky.Equals("Q"))
                    {
                        // The quarter number is placed in the month slot, so quarter 3 of 2022
                        // becomes 01/03/2022; against a 1 January cutoff only the year decides,
                        // and any quarter of 2021 is rejected with 0579.
                        if (dTungay.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(nam), ConvertHelpers.ConvertToInt(quy), 1)) > 0)
                        {
                            frmMessage frm = new frmMessage("0579", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            chkhl = false;
                            return chkhl;
                        }
                    }
                    else if (kieuky.Equals("Y"))
                    {
                        // G5 and L1 yearly returns need year 2022 or later; the other yearly forms
                        // compare against the cutoff moved back one year, 01/01/2021, so 2021 is
                        // accepted and 2020 gets 0578.
                        if (menuID == "G5" || menuID == "L1")
                        {
                            if (dTungay.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(nam), 1, 1)) > 0)
                            {
                                frmMessage frm = new frmMessage("0621", "3", "3", "Thông báo");
                                frm.ShowDialog();
                                chkhl = false;
                                return chkhl;
                            }
                        }
                        else
                        {
                            if (dTungay.AddYears(-1).CompareTo(new DateTime(ConvertHelpers.ConvertToInt(nam), 1, 1)) > 0)
                            {
                                frmMessage frm = new frmMessage("0578", "3", "3", "Thông báo");
                                frm.ShowDialog();
                                chkhl = false;
                                return chkhl;
                            }

                        }
                    }
                    else if (kieuky.Equals("D"))
                    {
                        // Daily returns compare the full chosen date: 31/12/2021 is rejected with
                        // 0576, 01/01/2022 passes.
                        if (dTungay.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(nam), ConvertHelpers.ConvertToInt(thang), ConvertHelpers.ConvertToInt(ngay))) > 0)
                        {
                            frmMessage frm = new frmMessage("0576", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            chkhl = false;
                            return chkhl;
                        }
                    }
                    else if (kieuky.Equals("D_D"))
                    {
                        //trường hợp giải thể mẫu D_D có tần suất 2022
                        if (menuID == "C9" || menuID == "D6")
                        {
                            // For C9 and D6 the period end is compared with 01/01/2021, so a
                            // period ending 31/12/2020 gets 0619; other D_D forms compare the
                            // period start with 01/01/2022.
                            if (dTungay.AddYears(-1).CompareTo(ConvertHelpers.ConvertToDateTime(NgayKetThuc_S)) > 0)
                            {
                                frmMessage frm = new frmMessage("0619", "3", "3", "Thông báo");
                                frm.ShowDialog();
                                chkhl = false;
                                return chkhl;
                            }
                        }
                        else
                        {
                            if (dTungay.CompareTo(ConvertHelpers.ConvertToDateTime(NgayBatDau_S)) > 0)
                            {
                                frmMessage frm = new frmMessage("0576", "3", "3", "Thông báo");
                                frm.ShowDialog();
                                chkhl = false;
                                return chkhl;
                            }
                        }
                    }

                }
                // The second list is the inverse: a period is rejected when its date is on or
                // after 01/01/2022, e.g. monthly 01/2022 gets 0581 while 12/2021 passes.
                if ("~28~29~30~31~01~02~04~71~72~73~55~56~35~32~34~39~70~81~06~79~86~87~85~88~63~90~08~21~40~46~47~94~96~97~".Contains("~" + menuID + "~"))
                {
                    if (kieuky.Equals("M"))
                    {
                        if (!(DateTime.Compare(dTungay, new DateTime(ConvertHelpers.ConvertToInt(nam), ConvertHelpers.ConvertToInt(thang), 1)) > 0))
                        {
                            frmMessage frm = new frmMessage("0581", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            chkhl = false;
                            return chkhl;
                        }
                    }
                    else if (kieuky.Equals("Q"))
                    {
                        if (!(dTungay.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(nam), ConvertHelpers.ConvertToInt(quy), 1)) > 0))
                        {
                            frmMessage frm = new frmMessage("0583", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            chkhl = false;
                            return chkhl;
                        }
                    }
                    else if (kieuky.Equals("Y"))
                    {
                        // Year 2021 passes, since 01/01/2022 is later than 01/01/2021; 2022 and
                        // after get 0582.
                        if (!(dTungay.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(nam), 1, 1)) > 0))
                        {
                            frmMessage frm = new frmMessage("0582", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            chkhl = false;
                            return chkhl;
                        }
                    }
                    else if (kieuky.Equals("D"))
                    {
                        if (!(dTungay.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(nam), ConvertHelpers.ConvertToInt(thang), ConvertHelpers.ConvertToInt(ngay))) > 0))
                        {
                            frmMessage frm = new frmMessage("0580", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            chkhl = false;
                            return chkhl;
                        }
                    }
                    else if (kieuky.Equals("D_D"))
                    {
                        // For D_D the period end is used, so a period ending 31/12/2021 passes and
                        // one ending in 2022 gets 0580.
                        if (!(dTungay.CompareTo(ConvertHelpers.ConvertToDateTime(NgayKetThuc_S)) > 0))
                        {
                            frmMessage frm = new frmMessage("0580", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            chkhl = false;
                            return chkhl;
                        }
                    }

                }
                //Trong thời hạn bắt đầu năm, 03
                if ("~03~37~33~80~82~77~44~42~83~87~88~55~".Contains("~" + menuID + "~"))
                {
                    // IDs 55, 87 and 88 also sit in the second list and must pass both: for 87
                    // with year 2021 the second list passes, but here 01/01/2021 is not later than
                    // 01/01/2021, so 0592 is shown and only years up to 2020 get through. Only Y
                    // and D_D kinds are checked in this list.
                    if (kieuky.Equals("Y"))
                    {
                        if (!(ngaybatdau2022to2021.CompareTo(new DateTime(ConvertHelpers.ConvertToInt(nam), 1, 1)) > 0))
                        {
                            frmMessage frm = new frmMessage("0592", "3", "3", "Thông báo");
                            frm.ShowDialog();
                            chkhl = false;
                            return chkhl;
                        }
                    }
                    else if (kieuky.Equals("D_D"))
                    {
                        // The period end must fall before 01/01/2021; an end date of exactly
                        // 01/01/2021 is rejected.
                        if (!(ngaybatdau2022to2021.CompareTo(ConvertHelpers.ConvertToDateTime(NgayKetThuc_S)) > 0))
                        {
                            frmMessage frm = new frmMessage("0592", "3", "3", "Thông báo"); 
                            frm.ShowDialog();
                            chkhl = false;
                            return chkhl;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
            return chkhl;
        }

        /// <summary>
        /// Checks two menus against cutoff dates, 83 on the period start and 47 on a full date from
        /// Nam, Thang and Ngay; other menu IDs return true.
        /// </summary>
        private bool CheckHLToKhaiDKTT61(HTKKPeriodInfo periodInfo)
        {
            bool chkhl = true;
            try
            {
                string kieuky = periodInfo.KieuKy;
                string menuid = periodInfo.menuID;
                string nam = periodInfo.Nam;
                string thang = periodInfo.Thang;
                string ngay = periodInfo.Ngay;
                string quy = periodInfo.Quy;
                string TanSuat3 = "01/05/2016";
                string TanSuat4 = "01/01/2016";

                string ngayBatDau = periodInfo.TuNgay;
                DateTime dTungay3 = ConvertHelpers.ConvertToDateTime(TanSuat3);
                DateTime dTungay4 = ConvertHelpers.ConvertToDateTime(TanSuat4);

                if (menuid.Equals("83"))
                {
                    // A start of 31/12/2015 is rejected with 0412; 01/01/2016 passes since the
                    // test is strictly earlier.
                    if (ConvertHelpers.ConvertToDateTime(ngayBatDau) < dTungay4)
                    {
                        frmMessage frm = new frmMessage("0412", "3", "3", "Thông báo");
                        frm.ShowDialog();
                        chkhl = false;
                        return chkhl;
                    }
                }
                else if (menuid.Equals("47"))
                {
                    // Rejects any date before 1 May 2016, e.g. 30/04/2016 gets 0447, while
                    // 01/05/2016 passes.
                    if (dTungay3 > new DateTime(ConvertHelpers.ConvertToInt(nam), ConvertHelpers.ConvertToInt(thang), ConvertHelpers.ConvertToInt(ngay)))
                    {
                        frmMessage frm = new frmMessage("0447", "3", "3", "Thông báo");
                        frm.ShowDialog();
                        chkhl = false;
                        return chkhl;
                    }
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
            return chkhl;
        }
        #endregion
    }
}

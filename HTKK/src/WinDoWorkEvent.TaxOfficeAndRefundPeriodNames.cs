/*
 * Builds short name keys from shared WinSettings state. One picks a province or tax-office code
 * according to the declaration's filing-location flag. The other maps a refund-period type code to
 * a two-letter tag. Both return an empty string when no case matches.
 */
using System;
using System.Windows.Forms;


using TAX.HTKK.Business;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Flag "1" prefers the province code over the managing-office code, so MaTinh "01" yields
        /// "TINH01" even if an office code is set.
        /// </summary>
        public static string GetNameNopTheoTinhCQT()
        {
            if (!String.IsNullOrEmpty(WinSettings.ToKhaiInfo.NopTheoTinhCQT))
            {
                if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "1")
                {
                    if (!String.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaTinh))
                        return "TINH" + WinSettings.TTPeriodInfo.MaTinh;
                    else if (!String.IsNullOrEmpty(WinSettings.TTPeriodInfo.maCQTQuanLy))
                        return "CQTQL" + WinSettings.TTPeriodInfo.maCQTQuanLy;
                }
                else if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "2")
                {
                    // Flags "2" and "3" use only the office code; any other flag, or a missing
                    // code, falls through to the empty result.
                    if (!String.IsNullOrEmpty(WinSettings.TTPeriodInfo.maCQTQuanLy))
                        return "CQTQL" + WinSettings.TTPeriodInfo.maCQTQuanLy;
                }
                else if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "3")
                {
                    if (!String.IsNullOrEmpty(WinSettings.TTPeriodInfo.maCQTQuanLy))
                        return "CQTQL" + WinSettings.TTPeriodInfo.maCQTQuanLy;
                }
            }
            return "";
        }
        /// <summary>
        /// Only "1" through "4" are mapped; null or any other value returns the empty default.
        /// </summary>
        public static string GetNameTheoKieuKyHoanThue(string kieuKyHT)
        {
            string kyhoanthue = "";
            if(kieuKyHT=="1")
            {
                kyhoanthue="TT";
            }else if (kieuKyHT=="3")
            {
                kyhoanthue="TQ";
            }
            else if (kieuKyHT == "4")
            {
                kyhoanthue = "QT";
            }
            else if (kieuKyHT == "2")
            {
                kyhoanthue = "QQ";
            }

            return kyhoanthue;
        }
    }
}

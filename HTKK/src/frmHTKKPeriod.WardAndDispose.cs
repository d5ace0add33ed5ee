using System;
using System.Linq;
using System.Windows.Forms;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        /// <summary>
        /// Hàm thay đổi khi chọn trên combox phuong xa.
        /// </summary>
        private void cboXa_SelectedIndexChanged(object sender, EventArgs e)
        {
            var tenTinh = cboTinh.Text.Trim();
            var tenXa = cboXa.Text.Trim();
            // Picking the placeholder entry clears the tax-office pickers and locks all three
            // levels.
            if (tenXa == "Chọn phường xã")
            {
                ResetCQTTinhToEmpty(false, true, true, true);
            }
            else
            {
                #region chon Xa/Phuong
                // The lookup matches the name on Key and returns Value, so MaTinh is the province
                // code when the province is found and is null when it is not.
                var MaTinh = HTKKWinDictionaryDiaDanh.dicTinhTPMoi.FirstOrDefault(x => x.Key == tenTinh).Value;

                var maXa = HTKKWinDictionaryDiaDanh.getMaPhuongXaMoi(tenXa, MaTinh);
                // If no ward code is found, the saved ward and the tax-office lists stay as they
                // were.
                if (!string.IsNullOrEmpty(maXa))
                {
                    WinSettings.TTPeriodInfo.MaXa = maXa;
                    WinSettings.TTPeriodInfo.TenXa = tenXa;

                    // Reset before binding the new lists; only the Cuc picker is left unlocked.
                    ResetCQTTinhToEmpty(false, false, true, true);
                    cboCQTCuc.DataSource = GeneralFunctions.loadCqtCapCucTheoDiaBanXa(maXa).Values.ToList();
                    cboCQTChiCuc.DataSource = GeneralFunctions.loadCqtCapChiCucTheoDiaBanXa(maXa).Values.ToList();
                }

                #endregion
            }
        }

        /// <summary>
        /// Khóa, mở khóa Tỉnh, xã, CQT
        /// </summary>
        /// <param name="isLock"></param>
        private void lockTinhXaCqt(bool isLock)
        {
            // Passing true enables all four pickers and false disables them.
            cboTinh.Enabled = isLock;
            cboXa.Enabled = isLock;
            cboCQTCuc.Enabled = isLock;
            cboCQTChiCuc.Enabled = isLock;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

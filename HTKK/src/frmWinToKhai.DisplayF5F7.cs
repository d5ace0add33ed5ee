/*
 * Shows or hides the F5 and F7 panels for one sheet of the current declaration, using the table
 * layout stored in WinSettings.ToKhaiInfo. F5 depends on whether any table defines row cells, and
 * F7 on whether any table has static header or footer cells. The visible panels are then packed
 * from the left edge. For some menu IDs, pnF5 is then emptied and reused to hold only the
 * required-field note in lblInfo. Any exception is logged and swallowed, so the panels can be left
 * partly updated.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

using TAX.HTKK.Business;
using TAX.HTKK.Utilities;
using TAX.HTKK.Utilities.Core;
using System.Web.Services;
using System.Security.Cryptography;
using Ionic.Zip;

using System.Data.SqlClient;


namespace HTKK
{
    public partial class frmWinToKhai : Form
    {

        #region Private Methods

        /// <summary>
        /// Hiển thị ẩn nút F5; F7 Hiển thị chú thích
        /// </summary>
        /// <param name="iSheetIndex"></param>
        private void DisplayF5F7(int iSheetIndex)
        {
            // Errors are logged in the catch below rather than rethrown, so the caller never sees
            // a failure here.
            try
            {
                bool bVisibleF5 = false, bVisibleF7 = false;
                //Kiểm tra hiển thị F5:
                if (WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables != null)
                    if (WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables.Count > 0)
                    {
                        // Stops at the first table with at least one row cell, because one such
                        // table is enough to show F5.
                        for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables.Count; i++)
                        {
                            if (WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables[i].RowsInfo.Cells != null)
                                if (WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables[i].RowsInfo.Cells.Count > 0)
                                {
                                    bVisibleF5 = true;
                                    break;
                                }
                        }
                        pnF5.Visible = bVisibleF5;

                        // A table's header is checked before its footer, and a match in either
                        // ends the scan.
                        for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables.Count; i++)
                        {
                            if (WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables[i].Header != null)
                                if (WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables[i].Header.StaticCells.Count > 0)
                                {
                                    bVisibleF7 = true;
                                    break;
                                }
                            if (WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables[i].Footer != null)
                                if (WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex].Tables[i].Footer.StaticCells.Count > 0)
                                {
                                    bVisibleF7 = true;
                                    break;
                                }
                        }
                        // Set only when the sheet has at least one table; otherwise the else
                        // branches below hide both panels.
                        pnF7.Visible = bVisibleF7;

                    }
                    else
                    {
                        pnF5.Visible = false;
                        pnF7.Visible = false;
                    }
                else
                {
                    pnF5.Visible = false;
                    pnF7.Visible = false;
                }

                // Packs the panels from the left: with both shown, F5 sits at x = 0 and F7 at x =
                // 90; a single visible panel moves to x = 0.
                if (pnF5.Visible && pnF7.Visible)
                {
                    pnF5.Location = new Point(0, 0);
                    pnF7.Location = new Point(90, 0);
                }
                else if (pnF7.Visible)
                {
                    pnF7.Location = new Point(0, 0);
                }
                else if (pnF5.Visible)
                {
                    pnF5.Location = new Point(0, 0);
                }
                #region **** HÀM XỬ LÝ TỜ KHAI 01NK ****
                #region Tờ Khai 04TNCN1, 04TNCN2, 05QTT, 05UQTT, 05TNCN, 05TNCN2

                //Chỉnh pnF5 và lblInfo
                if (WinSettings.MenuID == "100_1" || WinSettings.MenuID == "100_5" || WinSettings.MenuID == "")
                {
                    // For menu IDs "100_1" and "100_5", or an empty ID, pnF5 is shown whatever the
                    // table checks above decided.
                    lblInfo.Text = "Ký hiệu * là bắt buộc nhập";
                    lblInfo.Location = new System.Drawing.Point(4, 5);
                    lblInfo.Size = new System.Drawing.Size(79, 13);
                    // Setting Height after Size raises the label from 13 to 40 pixels high, while
                    // the width stays 79.
                    lblInfo.Height = 40;
                    // Removes everything pnF5 held before, so after this it contains only lblInfo.
                    pnF5.Controls.Clear();
                    pnF5.Controls.Add(lblInfo);
                    pnF5.Visible = true;
                    pnF5.Location = new Point(0, 0);
                }
                #endregion

                #endregion
            }
            catch (Exception ex)
            {
                // Logged under this method's name, taken by reflection at run time.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

    }
}

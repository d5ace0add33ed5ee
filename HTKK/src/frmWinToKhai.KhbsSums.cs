/*
 * Sums numeric cells over table rows that match key columns and values, and detects one special
 * case of a supplementary declaration. The first sum reads values from the on-screen grid
 * (SheetView). The second reads them from each table's stored RowValue arrays and reports through
 * a ref flag whether the lookup succeeded. The two check methods apply the same test, one to a
 * grid row and one to a stored row. Failures are logged and give 0 or false rather than throwing.
 */
using System;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Management;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.ComputeHash;
using Ionic.Zip;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        #region TH Phanbo TK căn cứ thứ 5

        public double TinhSumColMultiTableInSview(SheetView sView, List<HTKKCMCTableInfo> tables, List<int> colChecks, List<string> valueCompares, string tablePath, int colSum)
        {
            double result = 0;
            // With no tables the total is 0.
            if (tables.Count == 0)
                return result;
            foreach (HTKKCMCTableInfo t in tables)
            {
                // Only tables whose TablePath equals tablePath contribute, and each one can add
                // several matching rows.
                if (t.TablePath != tablePath)
                    continue;
                List<int> listRow = GeneralFunctions.GetRowIndexInSViewByCompares(sView, t, colChecks, valueCompares);
                if (listRow.Count > 0)
                {
                    foreach (int row in listRow)
                    {
                        // Row numbers and colSum are treated as 1-based, so row 5 with colSum 3
                        // reads Cells[4, 2]. A null cell converts to 0, but non-numeric text
                        // throws, and this method does not catch it.
                        result += Convert.ToDouble(sView.Cells[row - 1, colSum - 1].Value);
                    }

                }
            }
            return result;
        }


        public double TinhSumColMultiTableInSinfo(List<HTKKCMCTableInfo> tables, List<string> listPath, List<string> listValues, string tablePath, string MCTPath, ref bool exists)
        {
            try
            {

                double result = 0;
                // An empty table list or a null lookup result both set exists to false and return
                // 0.
                if (tables.Count == 0)
                {
                    exists = false;
                    return result;
                }
                List<HTKKCMCTableInfo> listTable = GeneralFunctions.GetTableByKeyBody(tables, listPath, listValues, tablePath);
                if (listTable == null)
                {
                    exists = false;
                    return result;
                }

                foreach (HTKKCMCTableInfo table in listTable)
                {
                    // Locates the summed column by its GrdPath equal to MCTPath. If it is missing,
                    // the index is -1 and every row adds 0.
                    int index = table == null ? -1 : table.RowsInfo.Cells.FindIndex(c => c.GrdPath == MCTPath);
                    List<HTKKCMCRowValue> rows = table == null ? null : GeneralFunctions.GetRowValueInTable(table, listPath, listValues);
                    if (rows != null)
                    {
                        foreach (HTKKCMCRowValue r in rows)
                        {
                            // For two matching rows holding "1500" and "250" in that column, the
                            // result is 1750. Null rows add nothing.
                            result += (r == null) || index < 0 ? 0 : Convert.ToDouble(r.RowValue[index]);
                        }
                    }

                }
                // exists is true even when no rows matched and the total is 0, so it tells whether
                // the lookup succeeded, not whether values were found.
                exists = true;
                return result;
            }
            catch (Exception ex)
            {
                // Any exception, such as a non-numeric row value, is logged and reported as not
                // existing with a total of 0.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                exists = false;
                return 0;
            }
        }

        #endregion

        #region "Viết method check trường hợp đặc biệt phân bổ tờ khai bổ sung sửa đổi Phần VI VAT"

        /// <summary>
        /// Kiểm tra trường hợp đặc biệt phân bổ tờ khai bổ sung sửa đổi cho phần VI VAT
        /// Nếu trường hợp này, không cho phép tờ khai khác rules phân bổ Thuế GTGT phần VI
        /// </summary>
        public bool CheckTruongHopDacBietPhanBo_01_KHBSS_InView(SheetView sView, int sheetIndex, int iRow)
        {
            try
            {
                // Only menu N8 on sheet index 12 can match. Every other sheet returns false.
                if (WinSettings.MenuID == "N8" && sheetIndex == 12)
                {
                    // Uses the first cell of the sheet's first table whose GrdPath contains
                    // "loai". Its template column index is 1-based, like iRow.
                    HTKKCMCTableCellInfo cell = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[0].RowsInfo.Cells.FirstOrDefault(
                                                                        c => c.GrdPath.Contains("loai"));
                    if (cell == null)
                        return false;
                    // Compares the trimmed displayed text, so " 03 " also matches.
                    if (sView.Cells[iRow - 1, cell.CellTemplate.ColIndex - 1].Text.Trim() == "03")
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }

        /// <summary>
        /// Kiểm tra trường hợp đặc biệt phân bổ tờ khai bổ sung sửa đổi cho phần VI VAT
        /// Nếu trường hợp này, không cho phép tờ khai khác rules phân bổ Thuế GTGT phần VI
        /// </summary>
        public bool CheckTruongHopDacBietPhanBo_01_KHBSS_InTable(int sheetIndex, HTKKCMCTableInfo table, HTKKCMCRowValue row)
        {
            try
            {
                if (WinSettings.MenuID == "N8" && sheetIndex == 12)
                {
                    int index = table.RowsInfo.Cells.FindIndex(c => c.GrdPath.Contains("loai"));
                    // If there is no matching column, the value is an empty string, so the check
                    // returns false instead of failing.
                    string loaiTK = index >= 0 ? row.RowValue[index] : "";
                    if (loaiTK.Trim() == "03")
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                // Errors, such as a row shorter than the column index, are logged and treated as
                // not being the special case.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }
        #endregion

    }


}

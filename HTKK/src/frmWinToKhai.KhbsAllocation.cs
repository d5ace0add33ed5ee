/*
 * Fills the appendix sheet of a supplementary declaration (the second-to-last sheet) from the
 * mapping XML held in _mapMct. TinhSoThuePhaiNopKhauTruHoan_01_KHBS copies three detail tables in
 * from the allocation data and, for a few menu IDs, copies each detail table into its total table.
 * CollectionDynamicPhanBo_01_KHBS takes the other menu IDs. It clears the sheet back to one
 * template table and adds one table for each appendix entry that GetDMPhuLucPhanBoKHBS returns. It
 * then fills each table from the XML nodes that match that entry. Both steps read the sheet
 * position from the count of SheetInfos, so the appendix and allocation sheets must be the last
 * two sheets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using System.Data;
using System.Xml;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Business;
using FarPoint.Excel;
using Ionic.Zip;
using System.Reflection;
using TAX.HTKK.ComputeHash;
namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Errors are caught and logged, so a failure part way through leaves whatever was already
        /// copied on the sheet.
        /// </summary>
        void TinhSoThuePhaiNopKhauTruHoan_01_KHBS()
        {
            try
            {
                // With five sheets, the appendix sheet has index 3 and the allocation sheet has
                // index 4.
                int idxSheetPLuc = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                FarPoint.Win.Spread.SheetView sv = winFpSpread.Sheets[idxSheetPLuc];
                HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[idxSheetPLuc];

                int iColStart = HTKKFile.ColumnLettersToIndex("C");
                int iColEnd = HTKKFile.ColumnLettersToIndex("AT");

                int iColStart_A = HTKKFile.ColumnLettersToIndex("O");
                int iColEnd_A = HTKKFile.ColumnLettersToIndex("AU");

                int iColStart_B = HTKKFile.ColumnLettersToIndex("U");
                int iColEnd_B = HTKKFile.ColumnLettersToIndex("AV");

                List<HTKKCMCTableInfo> tbInfos = sheetInfo.Tables;
                // FindIndex returns -1 when no table has the path, and that -1 is passed on to the
                // calls below unchanged.
                int iTable_A = tbInfos.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_1/ChiTiet");
                int iTable_B = tbInfos.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_II/ChiTiet");
                int iTable_C = tbInfos.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_III/ChiTiet");

                // The second argument selects which section of the source each table is filled
                // from: "0", "1" and "2" go with sections I, II and III.
                ChuyenTu_01_1_KHBS_Sang_01_KHBS(iTable_A, "0");
                ChuyenTu_01_1_KHBS_Sang_01_KHBS(iTable_B, "1");
                ChuyenTu_01_1_KHBS_Sang_01_KHBS(iTable_C, "2");


                // This is a substring test on the comma-joined text rather than a list lookup, so
                // any MenuID found inside that text passes. CollectionDynamicPhanBo_01_KHBS uses
                // the same test to return early.
                if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                {
                    HTKKCMCTableInfo tbInfo_A_Add_XML = tbInfos.FirstOrDefault(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_1/TongCong10");
                    HTKKCMCTableInfo tbInfo_B_Add_XML = tbInfos.FirstOrDefault(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_II/TongCong12");
                    HTKKCMCTableInfo tbInfo_C_Add_XML = tbInfos.FirstOrDefault(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_III/TongCong13");

                    Dictionary<int, int> dicCol_A = new Dictionary<int, int>();

                    // The map pairs column O with itself, so column O keeps the same position in
                    // the source and the target table.
                    dicCol_A.Add(iColStart_A, iColStart_A);

                    // Source and target are the same SheetView, so each detail table is copied
                    // into the total table under it on this sheet. FirstOrDefault gives null for a
                    // path that is not present.
                    GeneralFunctions.CopyPaseTableToTable(tbInfos[iTable_A], tbInfo_A_Add_XML, sv, sv, dicCol_A, iColEnd_B, iColEnd_B, iColStart_B, iColStart_B, "", sheetInfo, -1, "", true);
                    GeneralFunctions.CopyPaseTableToTable(tbInfos[iTable_B], tbInfo_B_Add_XML, sv, sv, dicCol_A, iColEnd_B, iColEnd_B, iColStart_B, iColStart_B, "", sheetInfo, -1, "", true);
                    GeneralFunctions.CopyPaseTableToTable(tbInfos[iTable_C], tbInfo_C_Add_XML, sv, sv, dicCol_A, iColEnd_B, iColEnd_B, iColStart_B, iColStart_B, "", sheetInfo, -1, "", true);
                }


            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Builds a map from SheetIndex to SheetName for the mapping nodes aimed at the appendix
        /// sheet. It returns an empty map when _mapMct is null and null when any step throws.
        /// </summary>
        public Dictionary<string, string> GetDMPhuLucPhanBoKHBS()
        {
            try
            {
                int idxSheetPhanBo = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                int idxSheetPLuc = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;

                Dictionary<string, string> listSheetIndexToKhai = new Dictionary<string, string>();
                if (_mapMct != null)
                {
                    int SheetIndex;
                    string SheetName;
                    int toSheetIndex;
                    foreach (XmlNode nodeSheet in _mapMct.ChildNodes)
                    {
                        // A non-numeric SheetIndex makes Convert throw, so the whole method
                        // returns null.
                        SheetIndex = nodeSheet.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(nodeSheet.Attributes["SheetIndex"].Value);
                        SheetName = nodeSheet.Attributes["SheetName"] == null ? "" : nodeSheet.Attributes["SheetName"].Value;
                        // A ToSheetIndex of "01-1" points at the last sheet, and any other value
                        // points at the appendix sheet. A missing attribute gives -1, so that node
                        // is skipped below.
                        toSheetIndex = nodeSheet.Attributes["ToSheetIndex"] == null ? -1 : nodeSheet.Attributes["ToSheetIndex"].Value.Trim() == "01-1" ? idxSheetPhanBo : idxSheetPLuc;

                        // For duplicate SheetIndex values the first node wins, and nodes without a
                        // SheetName are left out.
                        if (idxSheetPLuc == toSheetIndex && !listSheetIndexToKhai.ContainsKey(SheetIndex.ToString()) && !string.IsNullOrEmpty(SheetName))
                        {
                            listSheetIndexToKhai.Add(SheetIndex.ToString(), SheetName);
                        }
                    }
                }
                return listSheetIndexToKhai;
            }
            catch (Exception ex)
            {
                // A null result makes the foreach over this method in
                // CollectionDynamicPhanBo_01_KHBS throw, and that caller's catch then logs it.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }




        /// <summary>
        /// The order is: reset the sheet to a single template table, add one table per appendix
        /// entry and fill it, then drop empty tables and reindex.
        /// </summary>
        void CollectionDynamicPhanBo_01_KHBS()
        {
            try
            {
                if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID)) return;

                int iColStartSTT = HTKKFile.ColumnLettersToIndex("B");
                int iColStartTenTinhDet = HTKKFile.ColumnLettersToIndex("E");
                int iColStartMaChiTieu = HTKKFile.ColumnLettersToIndex("AU");
                int iColStartTenTinh = HTKKFile.ColumnLettersToIndex("AU");
                int iColStartST_PB_NSTW = HTKKFile.ColumnLettersToIndex("AV");
                int iColStartST_PB_NSDP = HTKKFile.ColumnLettersToIndex("AW");

                int idxSheetPLuc = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                int idxSheetPhanBo = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;

                HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[idxSheetPLuc];
                FarPoint.Win.Spread.SheetView sv = winFpSpread.Sheets[idxSheetPLuc];

                int iLocation = 1;
                //xóa dòng table mẫu             
                int i1 = sheetInfo.Tables.Count - 2;
                // Removal runs from high index to low, and the bound is checked against the
                // current count on each pass. With 6 tables, i1 is 4 and tables 3, 2 and 1 are
                // removed, while table 0 and the last two are kept.
                for (int i = i1 - 1; i >= 1; i--)
                {
                    if (i < sheetInfo.Tables.Count - 1 && sheetInfo.Tables[i] != null)
                    {
                        int location = sheetInfo.Tables[i].Location.TableTemplateRowStart;
                        GeneralFunctions.RemoveTableF8New(sv, sheetInfo, i, true);
                    }
                }
                // Only the first data row of table 1 is kept. The count passed is RowsValues.Count
                // - 1, so 4 rows means 3 are removed.
                if (sheetInfo.Tables[iLocation].RowsValues.Count > 1)
                {
                    int iLocation1 = sheetInfo.Tables[iLocation].Location.DataLocationTemplateRowStart;
                    GeneralFunctions.RemoveDataRows(sv, iLocation, iLocation1 - 1, sheetInfo.Tables[iLocation].RowsValues.Count - 1, sheetInfo);
                }
                if (sheetInfo.Tables[iLocation].RowsValues.Count > 0)
                {
                    int iLocation1 = sheetInfo.Tables[iLocation].Location.DataLocationTemplateRowStart;
                    foreach (HTKKCMCTableCellInfo cell in sheetInfo.Tables[iLocation].RowsInfo.Cells)
                    {
                        // Template row and column indexes are 1-based, so 1 is subtracted to reach
                        // the 0-based spread cell.
                        sv.Cells[iLocation1 - 1, cell.CellTemplate.ColIndex - 1].Value = cell.DefaultValue;
                    }
                }
                int iCountTable = 0; int iSheetIndex = 0;
                // The keys are parsed back to int, so each key must be numeric.
                foreach (KeyValuePair<string, string> de in GetDMPhuLucPhanBoKHBS())
                {
                    iSheetIndex = Convert.ToInt32(de.Key);
                    // The first entry reuses the table left by the reset, and each later entry
                    // gets a new table.
                    if (iCountTable > 0) GeneralFunctions.InsertTableF7(sv, sheetInfo, iCountTable);
                    IEnumerable<HTKKCMCTableInfo> lstTableTest = WinSettings.ToKhaiInfo.SheetInfos[idxSheetPLuc].Tables.Where(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_2/DSachPLuc/BKePLuc");
                    // The match count is used directly as the table index. When the matching
                    // tables start at index 1, a count of n points at index n, which is the newest
                    // table.
                    iLocation = lstTableTest.Count();
                    HTKKCMCTableInfo tableInfo_Child = WinSettings.ToKhaiInfo.SheetInfos[idxSheetPLuc].Tables[iLocation];
                    //set giá trị mặc định Sheet
                    SetSheetNameToTableHeader(sv, tableInfo_Child, de, iColStartTenTinhDet, iColStartMaChiTieu, iColStartSTT, iLocation + 1, iColStartTenTinh);

                    // SheetIndex becomes "" when the attribute is missing, and int.Parse("")
                    // throws, which ends the whole method at the outer catch.
                    foreach (XmlNode nodeTinh in _mapMct.ChildNodes)
                    {
                        //get các tham số
                        int ToSheetIndex = nodeTinh.Attributes["ToSheetIndex"] == null ? -1 : nodeTinh.Attributes["ToSheetIndex"].Value.Trim() == "01-1" ? idxSheetPhanBo : idxSheetPLuc;
                        string SheetIndex = nodeTinh.Attributes["SheetIndex"] == null ? "" : nodeTinh.Attributes["SheetIndex"].Value.Trim();
                        string TenTinhPath = nodeTinh.Attributes["TenTinhPath"] == null ? "" : nodeTinh.Attributes["TenTinhPath"].Value.ToString().Trim();
                        string PhanBoTheoTSC = nodeTinh.Attributes["PhanBoTheoTSC"] == null ? "" : nodeTinh.Attributes["PhanBoTheoTSC"].Value.ToString().Trim();
                        // Only nodes for the current entry that are aimed at the appendix sheet
                        // are handled.
                        if (iSheetIndex == int.Parse(SheetIndex) && ToSheetIndex == idxSheetPLuc)
                        {
                            if (nodeTinh.Attributes["TenTinhPath"] != null)
                            {
                                // A node with TenTinhPath fills the table header first and then
                                // the details. The static fill is used only for a node that has no
                                // TenTinhPath but does have PhanBoTheoTSC.
                                CollectionDetailSoThuePhaiNopTungTinhHeader_01_KHBS(nodeTinh, int.Parse(SheetIndex), iLocation);
                                CollectionDetailSoThuePhaiNopTungTinh_01_KHBS(nodeTinh, int.Parse(SheetIndex), iLocation);
                            }
                            else
                            {
                                if (nodeTinh.Attributes["PhanBoTheoTSC"] != null)
                                    CollectionDetailSoThuePhaiNopTungTinh_Static_01_KHBS(nodeTinh, int.Parse(SheetIndex), iLocation);
                            }
                        }
                    }
                    iCountTable++;
                }

                // The query is deferred, so the second ToList below runs the filter again on
                // Tables as it stands after RemoveTableF7IfNull.
                IEnumerable<HTKKCMCTableInfo> lstTable = WinSettings.ToKhaiInfo.SheetInfos[idxSheetPLuc].Tables.Where(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_2/DSachPLuc/BKePLuc");
                RemoveTableF7IfNull(sv, sheetInfo, lstTable.ToList());
                // Each remaining table is reindexed first, and then the whole sheet.
                foreach (HTKKCMCTableInfo tableInfo_Child in lstTable.ToList())
                    GeneralFunctions.fpSpReindexingTableTemplate(sv, tableInfo_Child);
                GeneralFunctions.fpSpReindexingSheetTemplate(sv, WinSettings.ToKhaiInfo.SheetInfos[idxSheetPLuc]);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
    }
}

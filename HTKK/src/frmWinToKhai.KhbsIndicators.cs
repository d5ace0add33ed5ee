/*
 * Adds logic for the declaration's two trailing sheets: the KHBS sheet at SheetInfos.Count - 2 and
 * the last sheet at Count - 1. Table and cell positions come from WinSettings.ToKhaiInfo metadata,
 * and values are read and written through winFpSpread. Mapping entries from MapMCT.xml for the
 * current MenuID are turned into key-to-caption dictionaries. Cell edits on the KHBS sheet trigger
 * recalculation and show/hide steps in a fixed order. Appendix sheets that are not yet imported
 * are built, shown and recorded in WinSettings.DicSheet. Every public method catches its own
 * exceptions and logs them with HTKKFile.Log under the method name instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Microsoft.Win32;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Business;
using System.Xml;
using System.Xml.Xsl;
using System.Reflection;


namespace HTKK
{
    public partial class frmWinToKhai : System.Windows.Forms.Form
    {
        /// <summary>
        /// Puts a combo box filled from dicTieuMucKHBS into column C of each data row of three
        /// detail tables on the KHBS sheet, one row per entry in a table's RowsValues, starting at
        /// its DataLocationTemplateRowStart.
        /// </summary>
        public void UpdateTieuMucFor_01_KHBS()
        {
            try
            {
                // The KHBS sheet is the second-to-last sheet, so with 5 sheets this is index 3.
                int indexSheet = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                List<HTKKCMCTableInfo> tables = WinSettings.ToKhaiInfo.SheetInfos[indexSheet].Tables;
                // All three indexes are looked up first, but each table is only fetched just
                // before it is filled. A missing path gives -1, and tables[-1] throws into the
                // catch, so tables already filled keep their combo boxes.
                int tableIndex = tables.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_1/ChiTiet");
                int tableIndex_2 = tables.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_II/ChiTiet");
                int tableIndex_3 = tables.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_III/ChiTiet");
                SheetView sheet = winFpSpread.Sheets[indexSheet];
                int col = HTKKFile.ColumnLettersToIndex("C");
                HTKKCMCTableInfo table = tables[tableIndex];
                int startRow = table.Location.DataLocationTemplateRowStart;
                // Three rows starting at row 10 give combo boxes at rows 10, 11 and 12 in column
                // C.
                for (int i = 0; i < table.RowsValues.Count; i++)
                    GeneralFunctions.InsertCombobox(sheet, startRow + i, col, dicTieuMucKHBS, true);

                HTKKCMCTableInfo table_2 = tables[tableIndex_2];
                int startRow_2 = table_2.Location.DataLocationTemplateRowStart;
                for (int i = 0; i < table_2.RowsValues.Count; i++)
                    GeneralFunctions.InsertCombobox(sheet, startRow_2 + i, col, dicTieuMucKHBS, true);

                HTKKCMCTableInfo table_3 = tables[tableIndex_3];
                int startRow_3 = table_3.Location.DataLocationTemplateRowStart;
                for (int i = 0; i < table_3.RowsValues.Count; i++)
                    GeneralFunctions.InsertCombobox(sheet, startRow_3 + i, col, dicTieuMucKHBS, true);
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so the caller cannot tell that some tables
                // were left without combo boxes.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Builds a key-to-caption dictionary from mapping nodes aimed at the last sheet. Static
        /// nodes supply their own caption. Dynamic nodes read the combo box found in their source
        /// table. Returns an empty dictionary when there is no mapping node and null when the outer
        /// block fails.
        /// </summary>
        public Dictionary<string, string> GetDMTenChiTieuKHBS()
        {
            try
            {
                // A ToSheetIndex attribute equal to "01-1" maps to the last sheet, and any other
                // value maps to the KHBS sheet.
                int indexSheet01 = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                int indexSheetKHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                Dictionary<string, string> dic = new Dictionary<string, string>();
                XmlNode xnode = WinFnProcess.GetMCT01("MapMCT.xml", WinSettings.ToKhaiInfo.MenuID);
                if (xnode == null) return dic;
                foreach (XmlNode childNode in xnode.ChildNodes)
                {
                    // The per-node try means a bad node is logged and the scan moves on without
                    // losing earlier entries. A non-numeric Dynamic value is one example.
                    try
                    {
                        int Dynamic = childNode.Attributes["Dynamic"] == null ? -1 : Convert.ToInt32(childNode.Attributes["Dynamic"].Value);
                        int ToSheetIndex = childNode.Attributes["ToSheetIndex"] == null ? -1 : (childNode.Attributes["ToSheetIndex"].Value.Trim() == "01-1") ? indexSheet01 : indexSheetKHBS;
                        // A mapping node that lacks Dynamic or ToSheetIndex is skipped, and the
                        // scan goes on with the next node.
                        if (Dynamic < 0 || ToSheetIndex < 0) continue;
                        // Nodes aimed at the KHBS sheet pass the check above but add nothing here.
                        if (indexSheet01 == ToSheetIndex)
                        {
                            // For a static entry the key is FomartKey(MCT, MCTPath) and the first
                            // node with that key wins. An empty Caption is stored here, unlike in
                            // the dynamic branch.
                            if (Dynamic == 0)
                            {
                                string Caption = childNode.Attributes["Caption"] == null ? "" : childNode.Attributes["Caption"].Value.ToString().Trim();
                                string MCTPath = childNode.Attributes["MCTPath"] == null ? "" : childNode.Attributes["MCTPath"].Value.ToString().Trim();
                                string MCT = childNode.Attributes["MCT"] == null ? "" : childNode.Attributes["MCT"].Value.ToString().Trim();
                                string key = Functions.FomartKey(MCT, MCTPath);
                                if (!dic.ContainsKey(key)) dic.Add(key, Caption);
                            }
                            if (Dynamic == 1)
                            {
                                string Caption = childNode.Attributes["Caption"] == null ? "" : childNode.Attributes["Caption"].Value.ToString().Trim();
                                string TablePath = childNode.Attributes["TablePath"] == null ? "" : childNode.Attributes["TablePath"].Value.ToString().Trim();
                                string MCT = childNode.Attributes["MCT"] == null ? "" : childNode.Attributes["MCT"].Value.ToString().Trim();
                                int SheetIndex = childNode.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(childNode.Attributes["SheetIndex"].Value);
                                string TCTPath = childNode.Attributes["TCTPath"] == null ? "" : childNode.Attributes["TCTPath"].Value;
                                // A dynamic node with no source SheetIndex or no TCTPath is
                                // skipped, because both are needed to find the combo box.
                                if (SheetIndex < 0 || string.IsNullOrEmpty(TCTPath)) continue;
                                SheetView sheet = winFpSpread.Sheets[SheetIndex];
                                HTKKCMCTableInfo table = WinSettings.ToKhaiInfo.SheetInfos[SheetIndex].Tables.FirstOrDefault(x => x.TablePath == TCTPath);
                                if (table != null)
                                {
                                    int startRow = table.Location.DataLocationTemplateRowStart;
                                    // The cell matches when the node's TablePath plus "/" plus the
                                    // cell's Path equals TCTPath. For example, "A/B" and "ma"
                                    // match "A/B/ma". With no match tableCell is null, and the
                                    // next line throws into the per-node catch.
                                    HTKKCMCTableCellInfo tableCell = table.RowsInfo.Cells.FirstOrDefault(x => (TablePath + "/" + x.Path) == TCTPath);
                                    // Both the template start row and the template column are
                                    // reduced by 1 before the cell type is read, as the 1-based
                                    // indexes are elsewhere in this file.
                                    ICellType type = sheet.GetCellType(startRow - 1, tableCell.CellTemplate.ColIndex - 1);
                                    ComboBoxCellType type1 = new ComboBoxCellType();
                                    // The full type names are compared, so only a cell whose type
                                    // is exactly ComboBoxCellType is read. Any other type adds
                                    // nothing.
                                    if (type.GetType().FullName == type1.GetType().FullName)
                                    {
                                        string[] lstTenCT = ((ComboBoxCellType)type).Items;
                                        string[] lstMaCT = ((ComboBoxCellType)type).ItemData;
                                        // When the combo box has no ItemData, its display names
                                        // are stored in the listTenChiTieuKHBS field instead of
                                        // the dictionary. This side effect replaces any earlier
                                        // list.
                                        if (lstMaCT.Count() == 0) listTenChiTieuKHBS = lstTenCT;
                                        else
                                        {
                                            for (int i = 0; i < lstTenCT.Count(); i++)
                                            {
                                                try
                                                {
                                                    // The key is built in two steps. First the item code
                                                    // is combined with the node's MCT, then the result
                                                    // is combined with TablePath. If ItemData is shorter
                                                    // than Items, lstMaCT[i] throws and only that item
                                                    // is logged and skipped.
                                                    string key = Functions.FomartKey(lstMaCT[i], MCT);
                                                    key = Functions.FomartKey(key, TablePath);
                                                    // The first occurrence of a key is kept, and items
                                                    // with an empty key or an empty name are left out.
                                                    if (!dic.ContainsKey(key) && !string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(lstTenCT[i])) dic.Add(key, lstTenCT[i]);
                                                }
                                                catch (Exception ex)
                                                {
                                                    HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                                                }
                                            }
                                        }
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
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // Callers must handle both null and an empty dictionary.
                return null;
            }
        }
        /// <summary>
        /// Collects captions for manual entries that come from the given source sheet and point at
        /// the last sheet. Static entries are keyed by MCTPath alone. Dynamic entries are keyed by
        /// FomartKey(TablePath, MCTPath).
        /// </summary>
        public Dictionary<string, string> GetDMMaChiTieuTheoPhuLucKHBS(int sheetIndex)
        {
            try
            {
                int indexSheet01 = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                int indexSheetKHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                Dictionary<string, string> dic = new Dictionary<string, string>();
                XmlNode xnode = WinFnProcess.GetMCT01("MapMCT.xml", WinSettings.ToKhaiInfo.MenuID);
                if (xnode == null) return dic;
                foreach (XmlNode childNode in xnode.ChildNodes)
                {
                    // There is no per-node try here, so a single bad attribute value ends the
                    // whole scan and the method returns null.
                    int Dynamic = childNode.Attributes["Dynamic"] == null ? -1 : Convert.ToInt32(childNode.Attributes["Dynamic"].Value);
                    int ToSheetIndex = childNode.Attributes["ToSheetIndex"] == null ? -1 : (childNode.Attributes["ToSheetIndex"].Value.Trim() == "01-1") ? indexSheet01 : indexSheetKHBS;
                    int SheetIndex = childNode.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(childNode.Attributes["SheetIndex"].Value);
                    string manual = childNode.Attributes["Manual"] == null ? "" : childNode.Attributes["Manual"].Value.Trim();
                    // All three conditions must hold: the target is "01-1", Manual is exactly "1"
                    // after trimming, and SheetIndex equals the argument. Nodes without SheetIndex
                    // carry -1 and never match a valid sheet index.
                    if (indexSheet01 == ToSheetIndex && manual == "1" && SheetIndex == sheetIndex)
                    {
                        if (Dynamic == 0)
                        {
                            string Caption = childNode.Attributes["Caption"] == null ? "" : childNode.Attributes["Caption"].Value.ToString().Trim();
                            string MCTPath = childNode.Attributes["MCTPath"] == null ? "" : childNode.Attributes["MCTPath"].Value.ToString().Trim();
                            // The first node with a given MCTPath wins, and entries with an empty
                            // path or caption are dropped.
                            if (!dic.ContainsKey(MCTPath) && !string.IsNullOrEmpty(MCTPath) && !string.IsNullOrEmpty(Caption)) dic.Add(MCTPath, Caption);
                        }
                        if (Dynamic == 1)
                        {
                            string Caption = childNode.Attributes["Caption"] == null ? "" : childNode.Attributes["Caption"].Value.ToString().Trim();
                            string TablePath = childNode.Attributes["TablePath"] == null ? "" : childNode.Attributes["TablePath"].Value.ToString().Trim();
                            string MCTPath = childNode.Attributes["MCTPath"] == null ? "" : childNode.Attributes["MCTPath"].Value.ToString().Trim();
                            // TablePath comes first in this key. GetDMTenChiTieuKHBS instead
                            // passes MCT first for static entries.
                            string key = Functions.FomartKey(TablePath, MCTPath);
                            if (!dic.ContainsKey(key) && !string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(Caption)) dic.Add(key, Caption);
                        }
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        /// <summary>
        /// Reacts to an edit at the 0-based cell (iCol, iRow) on the KHBS sheet. Targeted
        /// recalculations are chosen by comparing the edited cell with 1-based template positions
        /// minus one. The show/hide steps run on every call.
        /// </summary>
        public void CellChange_Event_01_KHBS(int iCol, int iRow)
        {
            try
            {
                int indexSheetKHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                int[] arrCell = GeneralFunctions.ArrayCellId("AA_38");
                HTKKCMCCellInfo cell2 = WinSettings.ToKhaiInfo.SheetInfos[indexSheetKHBS].StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_3/ct3a_1"));
                HTKKCMCCellInfo cell2_1 = WinSettings.ToKhaiInfo.SheetInfos[indexSheetKHBS].StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_3/ct3a_2"));

                int colnb1 = HTKKFile.ColumnLettersToIndex("C");
                int colnb2 = HTKKFile.ColumnLettersToIndex("AT");

                int colnd1 = HTKKFile.ColumnLettersToIndex("C");
                int colnd2 = HTKKFile.ColumnLettersToIndex("B");

                int colns1 = HTKKFile.ColumnLettersToIndex("E");
                int colns2 = HTKKFile.ColumnLettersToIndex("AU");

                int col1 = HTKKFile.ColumnLettersToIndex("AT");

                int col3 = HTKKFile.ColumnLettersToIndex("AY");
                int col4 = HTKKFile.ColumnLettersToIndex("AZ");

                SheetView sheet = winFpSpread.Sheets[indexSheetKHBS];
                HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[indexSheetKHBS];

                // An edit on the ct3a_2 cell recalculates the late-payment penalty before any
                // visibility is updated.
                if (iCol == cell2_1.CellTemplate.ColIndex - 1 && iRow == cell2_1.CellTemplate.RowIndex - 1)
                {
                    TinhSoTienPhatNopCham();
                }
                // Runs on every edit, whichever cell changed.
                AnHienSoThueThuHoiHoanTienNopCham_01_KHBS();

                // FirstOrDefault gives null for a missing path. The comparisons below then throw
                // into the catch, and AnHienSoNgayVaSoTienNopCham_01_KHBS is skipped.
                HTKKCMCCellInfo cell1 = sheetInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_I/ct_3_ngay");
                HTKKCMCCellInfo cell3 = sheetInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_II/ct_1");
                HTKKCMCCellInfo cell4 = sheetInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_I/ct_1");
                // Editing ct_3_ngay recomputes the day count and then the amount, in that order.
                // Editing ct_1 in Muc_I or Muc_II recomputes only the amount.
                if (iRow == cell1.CellTemplate.RowIndex - 1 && iCol == cell1.CellTemplate.ColIndex - 1)
                {
                    TinhSoNgayNhanDuocTienHoanThue_01_KHBS(sheet, true);
                    TinhSoTienChamNop_01_KHBS(sheet, true);
                }
                else if (iRow == cell4.CellTemplate.RowIndex - 1 && iCol == cell4.CellTemplate.ColIndex - 1)
                {
                    TinhSoTienChamNop_01_KHBS(sheet, true);
                }
                else if (iRow == cell3.CellTemplate.RowIndex - 1 && iCol == cell3.CellTemplate.ColIndex - 1)
                {
                    TinhSoTienChamNop_01_KHBS(sheet, true);
                }

                // Runs last, after any recalculation above has written its values.
                AnHienSoNgayVaSoTienNopCham_01_KHBS();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Copies the value of cell AA_36 into the ct3a_2 cell on the KHBS sheet.
        /// </summary>
        public void TinhSoNgayNopCham()
        {
            try
            {
                int indexSheetKHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                int[] arrCell = GeneralFunctions.ArrayCellId("AA_36");
                HTKKCMCCellInfo cell2 = WinSettings.ToKhaiInfo.SheetInfos[indexSheetKHBS].StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_3/ct3a_2"));
                // ArrayCellId's result is read with index 1 as the row and index 0 as the column.
                // The target's 1-based template position is reduced by 1.
                winFpSpread.Sheets[indexSheetKHBS].Cells[cell2.CellTemplate.RowIndex - 1, cell2.CellTemplate.ColIndex - 1].Value = winFpSpread.Sheets[indexSheetKHBS].Cells[arrCell[1], arrCell[0]].Value;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Chooses between two ways of filling the late-payment figures, depending on
        /// WinSettings.MenuID.
        /// </summary>
        public void TinhSoTienPhatNopCham()
        {
            try
            {
                int indexSheetKHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[indexSheetKHBS];
                SheetView sheet = winFpSpread.Sheets[indexSheetKHBS];
                // This is a substring test against the literal string. MenuIDs such as "I7" or
                // "C8" take the table-copy branch, and other IDs copy a single cell.
                if (!"I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                {
                    int[] arrCell = GeneralFunctions.ArrayCellId("AA_38");
                    HTKKCMCCellInfo cell2 = sheetInfo.StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_3/ct3b"));
                    // The copy from AA_38 to ct3b is skipped without error when the ct3b cell is
                    // not defined.
                    if (cell2 != null) sheet.Cells[cell2.CellTemplate.RowIndex - 1, cell2.CellTemplate.ColIndex - 1].Value = sheet.Cells[arrCell[1], arrCell[0]].Value;
                }
                else
                {
                    int colsotiennop = HTKKFile.ColumnLettersToIndex("AW");
                    int coldateStart = HTKKFile.ColumnLettersToIndex("U");
                    int coldateEnd = HTKKFile.ColumnLettersToIndex("AV");

                    int coltenNHNopThue = HTKKFile.ColumnLettersToIndex("E");
                    int coltenKBNopThue = HTKKFile.ColumnLettersToIndex("M");
                    int colsotiennopcham = HTKKFile.ColumnLettersToIndex("AN");
                    List<HTKKCMCTableInfo> tables = sheetInfo.Tables;
                    HTKKCMCTableInfo destTable = tables.FirstOrDefault(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_1/TongCong10");
                    int srcIndex = tables.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_3/ChiTietSoTienChamNop");
                    // Pairs column U with M, AW with E and AV with AN. The meaning of each pair is
                    // decided by CopyTableToTable2.
                    Dictionary<int, int> cols = new Dictionary<int, int>();
                    cols.Add(coldateStart, coltenKBNopThue);
                    cols.Add(colsotiennop, coltenNHNopThue);
                    cols.Add(coldateEnd, colsotiennopcham);
                    Dictionary<string, int> idsDest = new Dictionary<string, int>();
                    // Copies rows from the ChiTietSoTienChamNop table into the TongCong10 table
                    // using the column pairs. idsDest is passed by reference and filled by the
                    // call.
                    GeneralFunctions.CopyTableToTable2(sheet, sheetInfo, destTable, srcIndex, cols, true, ref idsDest, true);
                    // Reindexes the table at srcIndex only after the copy has finished.
                    GeneralFunctions.fpSpReindexingTableTemplate(sheet, WinSettings.ToKhaiInfo.SheetInfos[indexSheetKHBS].Tables[srcIndex]);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Builds, lays out and shows each appendix sheet that WinFnProcess.IsWorking reports as
        /// not yet imported. Each one is then recorded in WinSettings.DicSheet.
        /// </summary>
        public void AddFullPLImportXML()
        {
            try
            {
                XmlNodeList nodes = null;
                XmlDocument nodesDoc = new XmlDocument();
                // The menu node is reparsed into its own document, so GetElementsByTagName only
                // searches that node's subtree.
                nodesDoc.LoadXml(WinSettings.xmlMenuNode.OuterXml);
                nodes = nodesDoc.GetElementsByTagName("Sheet");
                // With KieuKHBS "3" the last two Sheet nodes are excluded, and otherwise only the
                // last one is. Index 0 is never visited. For example, 6 nodes with KieuKHBS "3"
                // give indexes 1 to 3, and any other KieuKHBS gives indexes 1 to 4.
                int indexToSheet = WinSettings.ToKhaiInfo.KieuKHBS == "3" ? 2 : 1;
                for (int iSheetIndex = 1; iSheetIndex < nodes.Count - indexToSheet; iSheetIndex++)//Lay sheet phu luc
                {
                    if (!WinFnProcess.IsWorking(nodes[iSheetIndex].Attributes["SheetName"].Value))//Kiem tra xem da import phu luc chua
                    {
                        HTKKCMCSheetInfo sheet = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, nodes, iSheetIndex, true, WinSettings.TTPeriodInfo);//Xu ly sheet -- SL 2
                        // The new sheet info must be stored before ProcessSheet runs, because
                        // ProcessSheet receives the SheetInfos list and lays out the entry at
                        // iSheetIndex.
                        WinSettings.ToKhaiInfo.SheetInfos[iSheetIndex] = sheet;
                        WinSpreadProcess.ProcessSheet(iSheetIndex, winFpSpread, WinSettings.ToKhaiInfo.SheetInfos);//trinh bay sheet -- SL 1
                        winFpSpread.Sheets[iSheetIndex].Visible = true;
                        // The sheet name is recorded with value 2 only after the sheet is shown.
                        // If any step in this loop throws, the outer catch ends the loop and the
                        // remaining sheets are not processed.
                        WinSettings.DicSheet.Add(nodes[iSheetIndex].Attributes["SheetName"].Value, 2);//Danh sach da import
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

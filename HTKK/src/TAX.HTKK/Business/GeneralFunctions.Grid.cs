using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using HTKK;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Business
{
    /// <summary>The grid work several declaration screens share (rows and columns are 1-based unless named otherwise).</summary>
    public static partial class GeneralFunctions
    {
        #region Cells

        /// <summary>The text of a cell (1-based); the same as the registration screen's GetValue.</summary>
        public static string GetValue(SheetView sView, int row, int col)
        {
            return frmRegistrationCatalogues.GetValue(sView, row, col);
        }

        /// <summary>The value of a cell given by its id ("M_65").</summary>
        public static object GetObjectValue(SheetView sView, string cellId)
        {
            int[] c = ArrayCellId(cellId);
            return sView.Cells[c[1], c[0]].Value;
        }

        /// <summary>A value read from an imported sheet for a template cell (1-based row and column, as the template gives them), or its default when empty.</summary>
        public static string GetValueImport(SheetView sView, string controltype, int iRow, int iCol, string defaultValue)
        {
            string value = ConvertHelpers.GetValueImportExcel(sView, iRow - 1, iCol - 1, controltype);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        /// <summary>A formula pointing at a cell of a sheet ("'Sheet 1'!$B$12" or "Sheet1!B12") as "sheet#row#column".</summary>
        public static string GetCellValild(string formula)
        {
            Match m = Regex.Match((formula ?? "").TrimStart('='), @"^(?:'(?<s>[^']+)'|(?<s>[^!]+))!\$?(?<c>[A-Za-z]+)\$?(?<r>\d+)$");
            return m.Success ? m.Groups["s"].Value + "#" + m.Groups["r"].Value + "#" + m.Groups["c"].Value.ToUpper() : "";
        }

        /// <summary>A number cell (1-based) with the template's limits; format "0" (no decimals) or "0,00" (two).</summary>
        public static void InsertNumberCell(SheetView sView, int iRow, int iCol, string value, HTKKCMCValidate validate, string format)
        {
            NumberCellType cell = new NumberCellType();
            cell.DecimalPlaces = format != null && format.Contains(",") ? format.Length - format.IndexOf(',') - 1 : 0;
            cell.DecimalSeparator = ",";
            cell.Separator = ".";
            cell.ShowSeparator = true;
            if (validate != null)
            {
                cell.MinimumValue = getMinNumber(validate.MinValue);
                cell.MaximumValue = getMaxNumber(validate.MaxValue);
            }
            sView.Cells[iRow - 1, iCol - 1].CellType = cell;
            sView.Cells[iRow - 1, iCol - 1].Value = string.IsNullOrEmpty(value) ? (object)null : ConvertHelpers.ConvertToDouble(value);
        }

        /// <summary>A drop-down list in a cell (1-based) showing the texts; editable lets the user type other text.</summary>
        public static void InsertCombobox(SheetView sView, int iRow, int iCol, string[] items, bool editable)
        {
            if (iRow < 1 || iCol < 1 || items == null)
                return;
            ComboBoxCellType cellType = new ComboBoxCellType();
            cellType.Items = items;
            cellType.Editable = editable;
            cellType.MaxDrop = 10;
            sView.Cells[iRow - 1, iCol - 1].CellType = cellType;
        }

        public static void InsertCombobox(SheetView sView, int iRow, int iCol, Dictionary<string, string> items, bool editable)
        {
            Functions.InsertCombobox(sView, iRow, iCol, items, editable);
        }

        /// <summary>A link in a cell (1-based): its text, with the file it names as the cell's note.</summary>
        public static void InsertHyperLink(SheetView sView, int iRow, int iCol, string text, string link)
        {
            sView.Cells[iRow - 1, iCol - 1].Value = text;
            sView.Cells[iRow - 1, iCol - 1].Note = link;
        }

        /// <summary>The items of the combo in a cell (1-based), as code -> text (the text itself when it keeps no codes).</summary>
        public static Dictionary<string, string> GetDMFromCombobox(SheetView sView, int iRow, int iCol)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (sView.Cells[iRow - 1, iCol - 1].CellType is ComboBoxCellType combo && combo.Items != null)
                for (int i = 0; i < combo.Items.Length; i++)
                {
                    string key = combo.ItemData != null && i < combo.ItemData.Length ? combo.ItemData[i] : combo.Items[i];
                    if (!dic.ContainsKey(key))
                        dic.Add(key, combo.Items[i]);
                }
            return dic;
        }

        /// <summary>
        /// The code of the tax office chosen in a combo cell (1-based): the item's data, or, for a
        /// list of names only, the office of that name in the catalogue; "" when none.
        /// </summary>
        public static string getMaComboboxSView(SheetView sView, int iRow, int iCol)
        {
            string text = sView.Cells[iRow - 1, iCol - 1].Text;
            string code = GetDMFromCombobox(sView, iRow, iCol).FirstOrDefault(x => x.Value == text).Key ?? "";
            if (code == text)
            {
                string ma = HTKKWinDictionaryDiaDanh.getMaCqtMoiByTenCqt(text);
                if (ma != "")
                    code = ma;
            }
            return code;
        }

        /// <summary>Locks (or unlocks) a cell (1-based); with clear its value is emptied too (a field that no longer applies).</summary>
        public static void LockUnLockCol(SheetView sView, int iRow, int iCol, bool isLock, bool clear = false)
        {
            sView.Cells[iRow - 1, iCol - 1].Locked = isLock;
            if (clear && string.IsNullOrEmpty(sView.Cells[iRow - 1, iCol - 1].Formula))
                sView.Cells[iRow - 1, iCol - 1].Value = null;
        }

        public static void LockUnLockCols(SheetView sView, int iRow, List<int> cols, bool isLock)
        {
            foreach (int c in cols)
                LockUnLockCol(sView, iRow, c, isLock);
        }

        /// <summary>Lets a row (1-based) take the height its texts need, or the given height.</summary>
        public static void SetRowHeight(SheetView sView, int iRow, float height = 0)
        {
            Row row = sView.Rows[iRow - 1];
            row.Height = height > 0 ? height : Math.Max(row.GetPreferredHeight(), 20);
        }

        /// <summary>Mode 1 (date cells): only digits and control keys are typed.</summary>
        public static void CompareKeycode(KeyPressEventArgs e, int mode)
        {
            if (mode == 1 && !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
                e.Handled = true;
        }

        /// <summary>
        /// Locks the template cells of the declaration that hold a formula (computed), and sets the
        /// row cells of the tables (rows copied by F5/F7 included) locked when computed, open
        /// otherwise. sheet / table -1: every one.
        /// </summary>
        public static void checkLockUnLockCells(HTKKCMCToKhaiInfo toKhai, FpSpread spread, int sheet, int table)
        {
            for (int s = 0; s < toKhai.SheetInfos.Count && s < spread.Sheets.Count; s++)
            {
                if ((sheet >= 0 && s != sheet) || toKhai.SheetInfos[s] == null)
                    continue;
                SheetView view = spread.Sheets[s];
                foreach (HTKKCMCCellInfo c in toKhai.SheetInfos[s].StaticCells)
                    if (c.RowIndex > 0 && c.ColIndex > 0 && !string.IsNullOrEmpty(view.Cells[c.RowIndex - 1, c.ColIndex - 1].Formula))
                        view.Cells[c.RowIndex - 1, c.ColIndex - 1].Locked = true;
                for (int t = 0; t < toKhai.SheetInfos[s].Tables.Count; t++)
                {
                    if (table >= 0 && t != table)
                        continue;
                    HTKKCMCTableInfo info = toKhai.SheetInfos[s].Tables[t];
                    if (info.Location.DataLocationTemplateRowStart <= 0)
                        continue;
                    for (int r = 0; r < info.RowsValues.Count; r++)
                        foreach (HTKKCMCTableCellInfo c in info.RowsInfo.Cells.Where(c => c.ColIndex > 0))
                        {
                            int row = info.Location.DataLocationTemplateRowStart + r - 1;
                            view.Cells[row, c.ColIndex - 1].Locked = !string.IsNullOrEmpty(view.Cells[row, c.ColIndex - 1].Formula);
                        }
                }
            }
        }

        #endregion

        #region Cell types of the supplementary sheets

        private static string CellTypeKey(int sheetIndex, int row, int col)
        {
            return Functions.FormatKey(new List<string> { sheetIndex.ToString(), row.ToString(), col.ToString() }, Functions.KEY_SEPARATOR);
        }

        /// <summary>Keeps the cell type of a cell (srcRow, srcCol of sView, 1-based) for cell (row, col) of sheet sheetIndex; false when that cell has none.</summary>
        public static bool UpsertCellType(int sheetIndex, int row, int col, SheetView sView, int srcRow, int srcCol)
        {
            ICellType type = sView.Cells[srcRow - 1, srcCol - 1].CellType;
            if (type == null)
                return false;
            ConvertHelpers._dicCellType_01_1_KHBS[CellTypeKey(sheetIndex, row, col)] = new CellTypeInfo { iCellType = type };
            return true;
        }

        /// <summary>Keeps the cell types of every template cell of a sheet (static and table rows).</summary>
        public static void SaveAllCellTypeOfSheet(SheetView sView, HTKKCMCSheetInfo sInfo, int sheetIndex)
        {
            if (sInfo == null)
                return;
            foreach (HTKKCMCCellInfo c in sInfo.StaticCells.Where(c => c.RowIndex > 0 && c.ColIndex > 0))
                UpsertCellType(sheetIndex, c.RowIndex, c.ColIndex, sView, c.RowIndex, c.ColIndex);
            foreach (HTKKCMCTableInfo t in sInfo.Tables)
                for (int r = 0; r < t.RowsValues.Count; r++)
                    foreach (HTKKCMCTableCellInfo c in t.RowsInfo.Cells.Where(c => c.ColIndex > 0))
                        UpsertCellType(sheetIndex, t.Location.DataLocationTemplateRowStart + r, c.ColIndex, sView, t.Location.DataLocationTemplateRowStart + r, c.ColIndex);
        }

        /// <summary>The cell type a template control type stands for: "2" check box, "14" date, "16"/"33"/"5" number, else text.</summary>
        private static ICellType CellTypeOf(HTKKCMCCellInfo cellInfo)
        {
            switch (cellInfo?.Controltype ?? "")
            {
                case "2":
                    return new CheckBoxCellType();
                case "14":
                    return new MaskCellType { Mask = "00/00/0000", MaskChar = '.' };
                case "16":
                case "33":
                case "5":
                    return new NumberCellType { DecimalPlaces = 0, ShowSeparator = true, DecimalSeparator = ",", Separator = "." };
                default:
                    return new TextCellType();
            }
        }

        /// <summary>Gives the four value columns (old, new, difference, ...) of a supplementary row the type of the indicator's cell.</summary>
        public static void FormatCol4567KHBSBySinfo(HTKKCMCCellInfo cellInfo, SheetView sView, int row, int col4, int col5, int col6, int col7)
        {
            ICellType type = CellTypeOf(cellInfo);
            bool number = type is NumberCellType;
            foreach (int col in new[] { col4, col5, col6, col7 })
            {
                if (col < 1)
                    continue;
                Cell c = sView.Cells[row - 1, col - 1];
                if (number && (col == col4 || col == col5))
                    c.Value = IsNumeric(Convert.ToString(c.Value)) ? ConvertHelpers.ConvertToDouble(c.Value) : 0;
                if (number || col == col4 || col == col5)
                    c.CellType = type;
            }
        }

        /// <summary>As FormatCol4567KHBSBySinfo, for an indicator of the static part.</summary>
        public static void FormatCol4567KHBSBySinfoStatic(HTKKCMCCellInfo cellInfo, SheetView sView, int row, int col4, int col5, int col6, int col7)
        {
            FormatCol4567KHBSBySinfo(cellInfo, sView, row, col4, col5, col6, col7);
        }

        #endregion

        #region Table rows and lookups

        /// <summary>A row of the template's default values.</summary>
        public static HTKKCMCRowValue GetRowValueDefault(HTKKCMCRowInfo rowInfo)
        {
            if (rowInfo == null)
                return null;
            return new HTKKCMCRowValue { RowDisplay = rowInfo.RowDefaultDisplay, RowValue = rowInfo.Cells.Select(c => c.DefaultValue ?? "").ToList() };
        }

        /// <summary>A row has to be checked when one of its input cells (no formula, not a row number) differs from its default.</summary>
        public static bool HaveToValidateRow(HTKKCMCRowInfo rowInfo, string[] values)
        {
            for (int i = 0; i < rowInfo.Cells.Count && i < values.Length; i++)
            {
                HTKKCMCTableCellInfo c = rowInfo.Cells[i];
                if (!string.IsNullOrEmpty(c.Formula))
                    continue;
                string v = (values[i] ?? "").Trim();
                string d = (c.DefaultValue ?? "").Trim();
                if (v != d && !(v == "0" && d == "") && !(v.ToLower() == "false" && d == ""))
                    return true;
            }
            return false;
        }

        private static IEnumerable<int> DataRows(HTKKCMCTableInfo table)
        {
            int start = table.Location.DataLocationTemplateRowStart;
            for (int r = 0; r < table.RowsValues.Count; r++)
                yield return start + r - 1;
        }

        private static string CellText(SheetView sView, int row0, int col1)
        {
            return Convert.ToString(sView.Cells[row0, col1 - 1].Value ?? sView.Cells[row0, col1 - 1].Text).Trim();
        }

        /// <summary>The sheet rows (0-based) of a table whose cell in column col equals value.</summary>
        public static List<int> GetRowIndexInSViewByCompare(SheetView sView, HTKKCMCTableInfo table, int col, string value)
        {
            return DataRows(table).Where(r => CellText(sView, r, col) == (value ?? "").Trim()).ToList();
        }

        /// <summary>The sheet rows (0-based) of a table whose cells in the columns equal the values, column by column.</summary>
        public static List<int> GetRowIndexInSViewByCompares(SheetView sView, HTKKCMCTableInfo table, List<int> cols, List<string> values)
        {
            return DataRows(table).Where(r => cols.Select((c, i) => CellText(sView, r, c) == (i < values.Count ? (values[i] ?? "").Trim() : "")).All(b => b)).ToList();
        }

        /// <summary>The sheet rows (0-based) of a table where one of the columns holds the value.</summary>
        public static List<int> GetRowIndexInSViewByCompares2(SheetView sView, HTKKCMCTableInfo table, List<int> cols, string value)
        {
            return DataRows(table).Where(r => cols.Any(c => CellText(sView, r, c) == (value ?? "").Trim())).ToList();
        }

        /// <summary>The rows of a table whose cells with the given paths hold the given values.</summary>
        public static List<HTKKCMCRowValue> GetRowValueInTable(HTKKCMCTableInfo table, List<string> paths, List<string> values)
        {
            List<int> idx = paths.Select(p => table.RowsInfo.Cells.FindIndex(c => c.Path == p || c.CellTemplate.Path == p)).ToList();
            return table.RowsValues.Where(r => idx.Select((ix, i) => ix >= 0 && ix < r.RowValue.Count && (r.RowValue[ix] ?? "").Trim() == (values[i] ?? "").Trim()).All(b => b)).ToList();
        }

        /// <summary>The tables (of a table path, when given) having a row whose cells with the paths hold the values.</summary>
        public static List<HTKKCMCTableInfo> GetTableByKeyBody(List<HTKKCMCTableInfo> tables, List<string> paths, List<string> values, string tablePath)
        {
            return tables.Where(t => (string.IsNullOrEmpty(tablePath) || t.TablePath == tablePath) && GetRowValueInTable(t, paths, values).Count > 0).ToList();
        }

        /// <summary>The table whose header cells with the paths hold the values; null when none.</summary>
        public static HTKKCMCTableInfo GetTableByHeader(List<HTKKCMCTableInfo> tables, List<string> paths, List<string> values)
        {
            if (tables == null)
                return null;
            return tables.FirstOrDefault(t => paths.Select((p, i) =>
            {
                HTKKCMCCellInfo c = t.Header.StaticCells.FirstOrDefault(h => string.Equals(h.Path, p, StringComparison.OrdinalIgnoreCase));
                return c != null && (c.Value ?? "").Trim() == (i < values.Count ? (values[i] ?? "").Trim() : "");
            }).All(b => b));
        }

        #endregion

        #region Tables (F5/F6 rows, F7/F8 tables)

        /// <summary>Adds a row under row frRow (0-based) of table iCurTable: WinSpreadProcess.InsertTableRow.</summary>
        public static void InsertTableRow(SheetView sView, int frRow, int frCol, int toRow, int toCol, int colCount, HTKKCMCSheetInfo sInfo, int iCurTable)
        {
            WinSpreadProcess.InsertTableRow(sView, frRow, frCol, toRow, toCol, colCount, sInfo, iCurTable);
        }

        /// <summary>Removes rowCount rows from row frRow of table tableIndex: WinSpreadProcess.RemoveDataRows.</summary>
        public static void RemoveDataRows(SheetView sView, int tableIndex, int frRow, int rowCount, HTKKCMCSheetInfo sInfo)
        {
            WinSpreadProcess.RemoveDataRows(sView, tableIndex, frRow, rowCount, sInfo);
        }

        public static void fpSpReindexingSheetTemplate(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            WinSpreadProcess.fpSpReindexingSheetTemplate(sView, sInfo);
        }

        public static void fpSpReindexingTableTemplate(SheetView sView, HTKKCMCTableInfo tableInfo)
        {
            WinSpreadProcess.fpSpReindexingTableTemplate(sView, tableInfo);
        }

        /// <summary>Adds a copy of table itable right after it, at itable + 1 (F7): WinSpreadProcess.InsertTable.</summary>
        public static void InsertTableF7(SheetView sView, HTKKCMCSheetInfo sInfo, int itable)
        {
            if (itable >= 0 && itable < sInfo.Tables.Count)
                WinSpreadProcess.InsertTable(sView, itable, sInfo);
        }

        /// <summary>Removes table itable (F8): WinSpreadProcess.RemoveTable; with keepLast the last table of its name stays. True when removed.</summary>
        public static bool RemoveTableF8New(SheetView sView, HTKKCMCSheetInfo sInfo, int itable, bool keepLast)
        {
            if (itable < 0 || itable >= sInfo.Tables.Count)
                return false;
            if (keepLast && sInfo.Tables.Count(t => t.TableName == sInfo.Tables[itable].TableName) <= 1)
                return false;
            WinSpreadProcess.RemoveTable(sView, itable, sInfo);
            return true;
        }

        /// <summary>Removes table itable whose first row is row (0-based) of the sheet.</summary>
        public static void DeleteTableF8(SheetView sView, HTKKCMCSheetInfo sInfo, int itable, int row, int col, bool keepLast)
        {
            RemoveTableF8New(sView, sInfo, itable, keepLast);
        }

        /// <summary>Removes every copy (F7) of the tables named tableName but the first.</summary>
        public static void DeleteTableGroup(SheetView sView, HTKKCMCSheetInfo sInfo, string tableName)
        {
            for (int i = sInfo.Tables.Count - 1; i >= 0; i--)
                if (sInfo.Tables[i].TableName == tableName && sInfo.Tables.FindIndex(t => t.TableName == tableName) != i)
                    WinSpreadProcess.RemoveTable(sView, i, sInfo);
        }

        /// <summary>Makes a table have at least count data rows (adding rows under its last one).</summary>
        private static void EnsureRows(SheetView sView, HTKKCMCSheetInfo sInfo, int itable, int count)
        {
            HTKKCMCTableInfo t = sInfo.Tables[itable];
            while (t.RowsValues.Count < count)
            {
                int last = t.Location.DataLocationTemplateRowStart + t.RowsValues.Count - 1;
                WinSpreadProcess.InsertTableRow(sView, last, -1, last, -1, -1, sInfo, itable);
            }
        }

        /// <summary>
        /// Copies the rows of table src (sheet srcView) into table dest (destView): the columns
        /// colStartSrc..colEndSrc go to colStartDest.. and each pair of cols (src -> dest) too.
        /// With filterCol >= 1 only rows whose cell there equals filterValue are copied; with
        /// clearDest the destination rows are emptied first. The destination gets rows as needed.
        /// </summary>
        public static void CopyPaseTableToTable(HTKKCMCTableInfo src, HTKKCMCTableInfo dest, SheetView srcView, SheetView destView, Dictionary<int, int> cols,
            int colEndSrc, int colEndDest, int colStartSrc, int colStartDest, string filterValue, HTKKCMCSheetInfo destSheetInfo, int filterCol, string prefix, bool clearDest)
        {
            if (src == null || dest == null)
                return;
            List<int> rows = DataRows(src).Where(r => filterCol < 1 || CellText(srcView, r, filterCol) == filterValue).ToList();
            int itable = destSheetInfo.Tables.IndexOf(dest);
            if (itable < 0)
                return;
            EnsureRows(destView, destSheetInfo, itable, rows.Count);
            int start = dest.Location.DataLocationTemplateRowStart - 1;
            Dictionary<int, int> map = new Dictionary<int, int>(cols ?? new Dictionary<int, int>());
            for (int c = colStartSrc; c >= 1 && c <= colEndSrc; c++)
                if (!map.ContainsKey(c)) map.Add(c, colStartDest + (c - colStartSrc));
            if (clearDest)
                for (int r = 0; r < dest.RowsValues.Count; r++)
                    foreach (int dc in map.Values)
                        if (string.IsNullOrEmpty(destView.Cells[start + r, dc - 1].Formula))
                            destView.Cells[start + r, dc - 1].Value = null;
            for (int i = 0; i < rows.Count; i++)
                foreach (KeyValuePair<int, int> m in map)
                {
                    object v = srcView.Cells[rows[i], m.Key - 1].Value;
                    destView.Cells[start + i, m.Value - 1].Value = v is string s && !string.IsNullOrEmpty(prefix) ? prefix + s : v;
                }
        }

        /// <summary>
        /// Copies table srcIndex into dest by the column pairs (src -> dest); ids collects, for each
        /// copied row's first source value, the destination row (0-based). With reset the destination
        /// rows are emptied first.
        /// </summary>
        public static void CopyTableToTable2(SheetView sView, HTKKCMCSheetInfo sInfo, HTKKCMCTableInfo dest, int srcIndex, Dictionary<int, int> cols, bool reset, ref Dictionary<string, int> ids, bool skipEmpty)
        {
            if (dest == null || srcIndex < 0 || srcIndex >= sInfo.Tables.Count)
                return;
            HTKKCMCTableInfo src = sInfo.Tables[srcIndex];
            List<int> rows = DataRows(src).Where(r => !skipEmpty || cols.Keys.Any(c => CellText(sView, r, c) != "")).ToList();
            int itable = sInfo.Tables.IndexOf(dest);
            EnsureRows(sView, sInfo, itable, rows.Count);
            int start = dest.Location.DataLocationTemplateRowStart - 1;
            if (reset)
                for (int r = 0; r < dest.RowsValues.Count; r++)
                    foreach (int dc in cols.Values)
                        if (string.IsNullOrEmpty(sView.Cells[start + r, dc - 1].Formula))
                            sView.Cells[start + r, dc - 1].Value = null;
            for (int i = 0; i < rows.Count; i++)
            {
                foreach (KeyValuePair<int, int> m in cols)
                    sView.Cells[start + i, m.Value - 1].Value = sView.Cells[rows[i], m.Key - 1].Value;
                string key = CellText(sView, rows[i], cols.Keys.First());
                if (!ids.ContainsKey(key))
                    ids.Add(key, start + i);
            }
        }

        /// <summary>
        /// Sums the rows of the tables named srcName into the tables named destName, grouped by
        /// the group columns (src -> dest) with the amount columns (src -> dest) added up; with
        /// reset the destination is emptied first. Each group gets its own destination row.
        /// </summary>
        public static void CopyTableToTableGroup_F7_F5(SheetView sView, HTKKCMCSheetInfo sInfo, string srcName, string destName, Dictionary<int, int> groupCols, Dictionary<int, int> sumCols, bool reset)
        {
            int itable = sInfo.Tables.FindIndex(t => t.TableName == destName);
            if (itable < 0)
                return;
            Dictionary<string, List<int>> groups = new Dictionary<string, List<int>>();
            foreach (HTKKCMCTableInfo src in sInfo.Tables.Where(t => t.TableName == srcName))
                foreach (int r in DataRows(src))
                {
                    string key = string.Join("###", groupCols.Keys.Select(c => CellText(sView, r, c)));
                    if (key.Replace("###", "") == "")
                        continue;
                    if (!groups.ContainsKey(key)) groups.Add(key, new List<int>());
                    groups[key].Add(r);
                }
            HTKKCMCTableInfo dest = sInfo.Tables[itable];
            EnsureRows(sView, sInfo, itable, groups.Count);
            int start = dest.Location.DataLocationTemplateRowStart - 1;
            if (reset)
                for (int r = 0; r < dest.RowsValues.Count; r++)
                    foreach (int dc in groupCols.Values.Concat(sumCols.Values))
                        if (string.IsNullOrEmpty(sView.Cells[start + r, dc - 1].Formula))
                            sView.Cells[start + r, dc - 1].Value = null;
            int i = 0;
            foreach (KeyValuePair<string, List<int>> g in groups)
            {
                foreach (KeyValuePair<int, int> m in groupCols)
                    sView.Cells[start + i, m.Value - 1].Value = sView.Cells[g.Value[0], m.Key - 1].Value;
                foreach (KeyValuePair<int, int> m in sumCols)
                    sView.Cells[start + i, m.Value - 1].Value = g.Value.Sum(r => ConvertHelpers.ConvertToDouble(sView.Cells[r, m.Key - 1].Value));
                i++;
            }
        }

        #endregion
    }
}

// Stands in for the sheet model of the FarPoint Spread grid control (FarPoint.Win.Spread.SheetView,
// Cell, Row, Column and their collections). Cell values and formulas live in an NPOI workbook
// sheet, which evaluates the formulas and shifts their references when rows are added or removed;
// cell types, locks, notes and colours are kept beside it, row by row.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FarPoint.Win.Spread.CellType;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace FarPoint.Win.Spread
{
    /// <summary>What the sheet keeps for one cell besides its value and formula.</summary>
    internal class CellData
    {
        public object Value;
        public ICellType CellType;
        public bool? Locked;
        public string Note;
        public NoteStyle NoteStyle;
        public Color BackColor = Color.Empty;
        public Color ForeColor = Color.Empty;
        public Font Font;
        public bool? CanFocus;
        public FarPoint.Win.LineBorder Border;
        public CellHorizontalAlignment HAlign;
        public int ColumnSpan = 1, RowSpan = 1;

        public CellData Copy() => (CellData)MemberwiseClone();
    }

    internal class RowData
    {
        public Dictionary<int, CellData> Cells = new Dictionary<int, CellData>();
        public float Height = -1;
        public bool Visible = true;
        public bool? Locked;
        public Color BackColor = Color.Empty;
        public bool PageBreak;
        public ICellType CellType;

        public RowData Copy()
        {
            var r = (RowData)MemberwiseClone();
            r.Cells = Cells.ToDictionary(p => p.Key, p => p.Value.Copy());
            return r;
        }
    }

    internal class ColumnData
    {
        public float Width = 64;
        public bool Visible = true;
        public bool? Locked;
        public Color BackColor = Color.Empty;
        public ICellType CellType;

        public ColumnData Copy() => (ColumnData)MemberwiseClone();
    }

    public class SheetView : ICloneable, System.ComponentModel.ISupportInitialize
    {
        internal IWorkbook Book;
        internal ISheet Sheet;
        internal List<RowData> RowList = new List<RowData>();
        internal List<ColumnData> ColumnList = new List<ColumnData>();
        int activeRow, activeColumn;
        string name;

        public SheetView() : this(null) { }

        internal SheetView(IWorkbook book, ISheet sheet)
        {
            Book = book;
            Sheet = sheet;
            name = sheet.SheetName;
            Handles();
        }

        public SheetView(string sheetName)
        {
            Book = new HSSFWorkbook();
            name = string.IsNullOrEmpty(sheetName) ? "Sheet1" : sheetName;
            Sheet = Book.CreateSheet(name);
            RowCount = 500;
            ColumnCount = 26;
            Handles();
        }

        void Handles()
        {
            Cells = new Cells(this);
            Rows = new Rows(this);
            Columns = new Columns(this);
            RowHeader = new HeaderArea(this) { Visible = RowHeader?.Visible ?? true };
            ColumnHeader = new HeaderArea(this) { Visible = ColumnHeader?.Visible ?? true };
        }

        /// <summary>The spread that shows this sheet, or null while it stands alone.</summary>
        public FpSpread FpSpread { get; internal set; }
        public Cells Cells { get; private set; }
        public Rows Rows { get; private set; }
        public Columns Columns { get; private set; }

        public string SheetName
        {
            get => name;
            set
            {
                name = value;
                FpSpread?.RefreshTabs();
                // The workbook sheet takes the name too (as far as Excel allows one), so formulas show it.
                int i = Book.GetSheetIndex(Sheet);
                string safe = SafeSheetName(value);
                if (i < 0 || Sheet.SheetName == safe) return;
                try
                {
                    int other = Book.GetSheetIndex(safe);
                    if (other >= 0) Book.SetSheetName(other, SafeSheetName(safe.Substring(0, Math.Min(safe.Length, 24)) + "~" + other));
                    Book.SetSheetName(i, safe);
                }
                catch (ArgumentException) { }
            }
        }

        internal static string SafeSheetName(string s)
        {
            s = Regex.Replace(string.IsNullOrEmpty(s) ? "Sheet" : s, @"[\\/?*\[\]:']", "_");
            return s.Length > 31 ? s.Substring(0, 31) : s;
        }

        public bool Visible { get => visible; set { visible = value; FpSpread?.RefreshTabs(); } }
        bool visible = true;
        public bool Protect { get; set; } = true;
        /// <summary>While off, changed cells don't refresh the formula results; turning it on again does.</summary>
        public bool AutoCalculation
        {
            get => autoCalculation;
            set { autoCalculation = value; if (value && staleResults) { staleResults = false; Recalculated(); } }
        }
        bool autoCalculation = true, staleResults;
        public Model.ReferenceStyle ReferenceStyle { get; set; }

        public int RowCount
        {
            get => RowList.Count;
            set
            {
                if (value < RowList.Count) RemoveRowsCore(value, RowList.Count - value);
                while (RowList.Count < value) RowList.Add(new RowData());
            }
        }

        public int ColumnCount
        {
            get => ColumnList.Count;
            set
            {
                if (value < ColumnList.Count) ColumnList.RemoveRange(value, ColumnList.Count - value);
                while (ColumnList.Count < value) ColumnList.Add(new ColumnData());
            }
        }

        /// <summary>One past the last row holding a value, formula or note, or styled as a row (colour, lock).</summary>
        public int NonEmptyRowCount
        {
            get
            {
                for (int r = Math.Max(RowList.Count - 1, Sheet.LastRowNum); r >= 0; r--)
                    if (HasNpoiContent(r) || r < RowList.Count && (RowList[r].Cells.Values.Any(d => d.Note != null) || Styled(RowList[r].BackColor, RowList[r].Locked))) return r + 1;
                return 0;
            }
        }

        static bool Styled(Color back, bool? locked) => !back.IsEmpty || locked != null;

        /// <summary>One past the last column holding a value or formula, or styled as a column (colour, lock).</summary>
        public int NonEmptyColumnCount
        {
            get
            {
                int max = 0;
                for (int c = 0; c < ColumnList.Count; c++)
                    if (Styled(ColumnList[c].BackColor, ColumnList[c].Locked)) max = c + 1;
                for (int r = 0; r <= Sheet.LastRowNum; r++)
                {
                    IRow row = Sheet.GetRow(r);
                    if (row == null) continue;
                    foreach (ICell c in row.Cells)
                        if (c.CellType != NPOI.SS.UserModel.CellType.Blank) max = Math.Max(max, c.ColumnIndex + 1);
                }
                return max;
            }
        }

        bool HasNpoiContent(int r)
        {
            IRow row = Sheet.GetRow(r);
            return row != null && row.Cells.Any(c => c.CellType != NPOI.SS.UserModel.CellType.Blank);
        }

        // ---- active cell and selection ----

        public int ActiveRowIndex { get => activeRow; set => SetActiveCell(value, activeColumn); }
        public int ActiveColumnIndex { get => activeColumn; set => SetActiveCell(activeRow, value); }
        public Cell ActiveCell => new Cell(this, activeRow, activeColumn);
        public Row ActiveRow => new Row(this, activeRow);
        public Column ActiveColumn => new Column(this, activeColumn);

        public void SetActiveCell(int row, int column) => SetActiveCell(row, column, true);

        public void SetActiveCell(int row, int column, bool clearSelection)
        {
            activeRow = Math.Max(0, row);
            activeColumn = Math.Max(0, column);
            FpSpread?.OnActiveCellMoved(this);
        }

        public void ClearSelection() => FpSpread?.OnSelection(this, -1, -1, 0, 0);
        public void AddSelection(int row, int column, int rowCount, int columnCount) => FpSpread?.OnSelection(this, row, column, rowCount, columnCount);

        // ---- styles kept for the designer parts ----

        public StyleInfo DefaultStyle { get; } = new StyleInfo();
        public StyleInfo SheetCornerStyle { get; } = new StyleInfo();
        public StyleInfo FilterBarHeaderStyle { get; } = new StyleInfo();
        public StyleInfo ColumnFooterSheetCornerStyle { get; } = new StyleInfo();
        public HeaderArea RowHeader { get; private set; }
        public HeaderArea ColumnHeader { get; private set; }
        public HeaderArea ColumnFooter { get; } = new HeaderArea(null);
        public HeaderArea FilterBar { get; } = new HeaderArea(null);
        public GridLine HorizontalGridLine { get => hLine; set { hLine = value; FpSpread?.OnLayoutChanged(this); } }
        public GridLine VerticalGridLine { get; set; } = new GridLine(GridLineType.Flat);
        GridLine hLine = new GridLine(GridLineType.Flat);
        public Color SelectionBackColor { get; set; }
        public Color SelectionForeColor { get; set; }
        public Color LockBackColor { get; set; }
        public Color LockForeColor { get; set; }
        public Color NullBackColor { get; set; }
        public Color NullForeColor { get; set; }
        public Color GrayAreaBackColor { get; set; }
        public PrintInfo PrintInfo { get; set; } = new PrintInfo();
        public Model.SheetModels Models => new Model.SheetModels(this);

        public void Reset()
        {
            RowCount = 0;
            RowCount = 500;
            ColumnCount = 26;
        }

        public void BeginInit() { }
        public void EndInit() { }

        // ---- cell access ----

        internal CellData Data(int row, int column, bool create)
        {
            if (row < 0 || column < 0) return null;
            if (row >= RowList.Count)
            {
                if (!create) return null;
                RowCount = row + 1;
            }
            if (column >= ColumnList.Count && create) ColumnCount = column + 1;
            var cells = RowList[row].Cells;
            if (!cells.TryGetValue(column, out CellData d) && create) cells[column] = d = new CellData();
            return d;
        }

        internal ICell NpoiCell(int row, int column, bool create)
        {
            IRow r = Sheet.GetRow(row) ?? (create ? Sheet.CreateRow(row) : null);
            if (r == null) return null;
            return r.GetCell(column) ?? (create ? r.CreateCell(column) : null);
        }

        internal ICellType TypeOf(int row, int column)
        {
            return Data(row, column, false)?.CellType
                ?? (row < RowList.Count ? RowList[row].CellType : null)
                ?? (column < ColumnList.Count ? ColumnList[column].CellType : null)
                ?? DefaultStyle.CellType;
        }

        internal IFormulaEvaluator Evaluator => FpSpread != null ? FpSpread.Evaluator : (evaluator ?? (evaluator = Book.GetCreationHelper().CreateFormulaEvaluator()));
        IFormulaEvaluator evaluator;

        internal object GetValue(int row, int column)
        {
            ICell nc = NpoiCell(row, column, false);
            if (nc != null && nc.CellType == NPOI.SS.UserModel.CellType.Formula)
            {
                try
                {
                    CellValue v = Evaluator.Evaluate(nc);
                    if (v == null) return null;
                    switch (v.CellType)
                    {
                        case NPOI.SS.UserModel.CellType.Numeric: return v.NumberValue;
                        case NPOI.SS.UserModel.CellType.String: return v.StringValue;
                        case NPOI.SS.UserModel.CellType.Boolean: return v.BooleanValue;
                        default: return null;
                    }
                }
                catch (Exception)
                {
                    // A function the evaluator lacks: the result the workbook was saved with.
                    switch (nc.CachedFormulaResultType)
                    {
                        case NPOI.SS.UserModel.CellType.Numeric: return nc.NumericCellValue;
                        case NPOI.SS.UserModel.CellType.String: return nc.StringCellValue;
                        case NPOI.SS.UserModel.CellType.Boolean: return nc.BooleanCellValue;
                        default: return null;
                    }
                }
            }
            return Data(row, column, false)?.Value;
        }

        internal void SetValue(int row, int column, object value)
        {
            CellData d = Data(row, column, true);
            if (value is string s && s.Length == 0 && !(TypeOf(row, column) is TextCellType)) value = null;
            d.Value = value;
            ICell nc = NpoiCell(row, column, value != null);
            if (nc == null) return;
            if (nc.CellType != NPOI.SS.UserModel.CellType.Formula)
            {
                if (value == null) nc.SetBlank();
                else if (value is bool b) nc.SetCellValue(b);
                else if (value is DateTime dt) nc.SetCellValue(dt);
                else if (value is string str)
                {
                    ICellType t = TypeOf(row, column);
                    // A text-formatted ("@") cell keeps digits as text, its leading zeros too.
                    if ((t == null || t is NumberCellType || t is GeneralCellType g && g.FormatString != "@")
                        && double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out double num))
                        nc.SetCellValue(num);
                    else nc.SetCellValue(str);
                }
                else if (NumberCellType.TryNumber(value, out double n)) nc.SetCellValue(n);
                else nc.SetCellValue(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            if (autoCalculation) Evaluator.NotifyUpdateCell(nc); else staleResults = true;
            FpSpread?.OnCellContentChanged(this, row, column);
        }

        public string GetText(int row, int column)
        {
            object v = GetValue(row, column);
            ICellType t = TypeOf(row, column);
            if (t != null) return t.Format(v);
            if (v == null)
            {
                // A formula ending in an error shows the error ("#DIV/0!").
                ICell nc = NpoiCell(row, column, false);
                if (nc == null || nc.CellType != NPOI.SS.UserModel.CellType.Formula) return "";
                try
                {
                    CellValue e = Evaluator.Evaluate(nc);
                    return e != null && e.CellType == NPOI.SS.UserModel.CellType.Error ? FormulaError.ForInt(e.ErrorValue).String : "";
                }
                catch (Exception) { return ""; }
            }
            if (v is double d) return d.ToString(CultureInfo.CurrentCulture);
            return Convert.ToString(v, CultureInfo.CurrentCulture);
        }

        internal void SetText(int row, int column, string text)
        {
            ICellType t = TypeOf(row, column);
            SetValue(row, column, t != null ? t.Parse(text) : new GeneralCellType().Parse(text));
        }

        internal string GetFormula(int row, int column)
        {
            ICell nc = NpoiCell(row, column, false);
            return nc != null && nc.CellType == NPOI.SS.UserModel.CellType.Formula ? nc.CellFormula : "";
        }

        internal void SetFormula(int row, int column, string formula)
        {
            Data(row, column, true);
            ICell nc = NpoiCell(row, column, true);
            if (string.IsNullOrEmpty(formula))
            {
                if (nc.CellType == NPOI.SS.UserModel.CellType.Formula)
                {
                    nc.SetCellType(NPOI.SS.UserModel.CellType.Blank);
                    SetValue(row, column, Data(row, column, true).Value);
                }
                return;
            }
            try { nc.SetCellFormula(formula.TrimStart('=')); }
            catch (NPOI.SS.Formula.FormulaParseException) { return; }
            if (autoCalculation) Evaluator.NotifySetFormula(nc); else staleResults = true;
            FpSpread?.OnCellContentChanged(this, row, column);
        }

        public void SetNote(int row, int column, string note) => Data(row, column, true).Note = note;

        public ICellType GetCellType(int row, int column) => TypeOf(row, column);

        public void SetStyleInfo(int row, int column, StyleInfo style)
        {
            CellData d = Data(row, column, true);
            if (style.CellType != null) d.CellType = style.CellType;
            if (!style.BackColor.IsEmpty) d.BackColor = style.BackColor;
            if (!style.ForeColor.IsEmpty) d.ForeColor = style.ForeColor;
            if (style.Font != null) d.Font = style.Font;
            if (style.Border != null) d.Border = style.Border;
            d.Locked = style.Locked;
        }

        /// <summary>Writes a block of values, row by row, from the cell (row, column) on.</summary>
        public void SetArray(int row, int column, object[,] values)
        {
            for (int r = 0; r < values.GetLength(0); r++)
                for (int c = 0; c < values.GetLength(1); c++)
                    SetValue(row + r, column + c, values[r, c]);
        }

        public void SetArray(int row, int column, object[] values)
        {
            for (int c = 0; c < values.Length; c++) SetValue(row, column + c, values[c]);
        }

        // ---- rows: insert, remove, copy ----

        /// <summary>Inserts count empty rows before row; formulas that point below it move along.</summary>
        public void AddRows(int row, int count)
        {
            if (count <= 0) return;
            if (row > RowList.Count) RowCount = row;
            int last = Sheet.LastRowNum;
            if (row <= last && Sheet.PhysicalNumberOfRows > 0) Sheet.ShiftRows(row, last, count, true, false);
            for (int i = 0; i < count; i++) RowList.Insert(row, new RowData());
            Recalculated();
            FpSpread?.OnLayoutChanged(this);
        }

        /// <summary>Removes count rows from row on (an edit under way ends first, in its own cell); formulas below move up.</summary>
        public void RemoveRows(int row, int count)
        {
            FpSpread?.StopCellEditing();
            RemoveRowsCore(row, count);
            Recalculated();
            FpSpread?.OnLayoutChanged(this);
        }

        void RemoveRowsCore(int row, int count)
        {
            if (count <= 0 || row >= RowList.Count) return;
            count = Math.Min(count, RowList.Count - row);
            // As in the control, a reference into the removed rows then points at the row that takes
            // their place: it is moved to the row after them first (the shift below makes it #REF!).
            for (int r = 0; r <= Sheet.LastRowNum; r++)
                foreach (ICell c in Sheet.GetRow(r)?.Cells ?? new List<ICell>())
                    if ((r < row || r >= row + count) && c.CellType == NPOI.SS.UserModel.CellType.Formula)
                    {
                        string f = c.CellFormula, g = RefPattern.Replace(f, m =>
                        {
                            int n = m.Groups[1].Success || m.Index > 0 && f[m.Index - 1] == '!' ? 0 : int.Parse(m.Groups[5].Value, CultureInfo.InvariantCulture);
                            return n <= row || n > row + count ? m.Value : m.Groups[2].Value + m.Groups[3].Value + m.Groups[4].Value + (row + count + 1).ToString(CultureInfo.InvariantCulture);
                        });
                        if (g != f) c.SetCellFormula(g);
                    }
            for (int r = row; r < row + count; r++)
            {
                IRow nr = Sheet.GetRow(r);
                if (nr != null) Sheet.RemoveRow(nr);
            }
            int last = Sheet.LastRowNum;
            if (row + count <= last) Sheet.ShiftRows(row + count, last, -count, true, false);
            RowList.RemoveRange(row, count);
        }

        /// <summary>
        /// Copies a block of cells (rowCount rows, columnCount columns; -1 for all columns) onto another
        /// place of the sheet: values, formulas with their relative references moved by the distance,
        /// cell types, locks, notes and colours; with dataOnly just the values and formulas.
        /// </summary>
        public void CopyRange(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool dataOnly)
        {
            bool allColumns = fromColumn < 0 || columnCount < 0;
            if (allColumns) { fromColumn = 0; toColumn = 0; columnCount = ColumnCount; }
            if (fromRow < 0) { fromRow = 0; toRow = 0; rowCount = RowCount; }
            int dr = toRow - fromRow, dc = toColumn - fromColumn;
            // Read the whole block first, so an overlapping target does not feed the copy.
            var block = new List<Action>();
            for (int r = 0; r < rowCount; r++)
            {
                int sr = fromRow + r;
                if (sr >= RowList.Count) break;
                RowData srcRow = RowList[sr];
                if (allColumns && !dataOnly)
                {
                    float h = srcRow.Height; bool vis = srcRow.Visible; bool? lk = srcRow.Locked; Color bc = srcRow.BackColor; ICellType ct = srcRow.CellType;
                    int tr0 = toRow + r;
                    block.Add(() => { Data(tr0, 0, true); var t = RowList[tr0]; t.Height = h; t.Visible = vis; t.Locked = lk; t.BackColor = bc; t.CellType = ct; });
                }
                for (int c = 0; c < columnCount; c++)
                {
                    int sc = fromColumn + c, tr = toRow + r, tc = toColumn + c;
                    srcRow.Cells.TryGetValue(sc, out CellData sd);
                    string formula = GetFormula(sr, sc);
                    object value = sd?.Value;
                    CellData copy = sd?.Copy();
                    block.Add(() =>
                    {
                        CellData td = Data(tr, tc, true);
                        if (!dataOnly && copy != null) RowList[tr].Cells[tc] = td = copy.Copy();
                        if (formula.Length > 0) SetFormula(tr, tc, MoveReferences(formula, dr, dc));
                        else
                        {
                            ICell nc = NpoiCell(tr, tc, false);
                            if (nc != null && nc.CellType == NPOI.SS.UserModel.CellType.Formula) nc.SetCellType(NPOI.SS.UserModel.CellType.Blank);
                            SetValue(tr, tc, value);
                        }
                    });
                }
            }
            foreach (Action a in block) a();
            Recalculated();
            FpSpread?.OnLayoutChanged(this);
        }

        static readonly Regex RefPattern = new Regex(
            @"(""[^""]*"")|(?<![A-Za-z0-9_.$])(\$?)([A-Za-z]{1,3})(\$?)([0-9]+)(?![A-Za-z0-9_(])",
            RegexOptions.Compiled);

        /// <summary>Moves the relative references of an A1 formula by rows and columns ("$" parts stay).</summary>
        internal static string MoveReferences(string formula, int rows, int columns)
        {
            return RefPattern.Replace(formula, m =>
            {
                if (m.Groups[1].Success) return m.Value;
                string col = m.Groups[3].Value.ToUpperInvariant();
                int row = int.Parse(m.Groups[5].Value, CultureInfo.InvariantCulture);
                if (m.Groups[2].Value.Length == 0) col = ColumnName(Math.Max(0, ColumnIndex(col) + columns));
                if (m.Groups[4].Value.Length == 0) row = Math.Max(1, row + rows);
                return m.Groups[2].Value + col + m.Groups[4].Value + row.ToString(CultureInfo.InvariantCulture);
            });
        }

        internal static int ColumnIndex(string letters)
        {
            int n = 0;
            foreach (char ch in letters) n = n * 26 + (char.ToUpperInvariant(ch) - 'A' + 1);
            return n - 1;
        }

        internal static string ColumnName(int index)
        {
            var sb = new StringBuilder();
            for (index++; index > 0; index = (index - 1) / 26) sb.Insert(0, (char)('A' + (index - 1) % 26));
            return sb.ToString();
        }

        // ---- calculation ----

        /// <summary>Forgets every cached formula result; the next read evaluates afresh.</summary>
        internal void Recalculated() => Evaluator.ClearAllCachedResultValues();

        public void Recalculate() { staleResults = false; Recalculated(); FpSpread?.OnCellContentChanged(this, 0, 0); }
        public void RecalculateAll() => Recalculate();

        // ---- page breaks ----

        /// <summary>A printed page starts at the row.</summary>
        public void SetRowPageBreak(int row, bool pageBreak) { Data(row, 0, true); RowList[row].PageBreak = pageBreak; }

        public void SetRowVisible(int row, bool visible) { Data(row, 0, true); RowList[row].Visible = visible; FpSpread?.OnLayoutChanged(this); }

        public float GetPreferredRowHeight(int row) => new Row(this, row).GetPreferredHeight();

        // ---- cloning ----

        /// <summary>A copy of the sheet in the same workbook (formulas keep pointing at the same sheets).</summary>
        public SheetView Clone()
        {
            var copy = (SheetView)MemberwiseClone();
            int idx = Book.GetSheetIndex(Sheet);
            copy.Sheet = Book.CloneSheet(idx);
            copy.FpSpread = null;
            copy.RowList = RowList.Select(r => r.Copy()).ToList();
            copy.ColumnList = ColumnList.Select(c => c.Copy()).ToList();
            copy.Handles();
            copy.PrintInfo = new PrintInfo { Margin = PrintInfo.Margin, Orientation = PrintInfo.Orientation, Header = PrintInfo.Header, Footer = PrintInfo.Footer, Centering = PrintInfo.Centering };
            return copy;
        }

        object ICloneable.Clone() => Clone();
    }

    public class HeaderArea
    {
        readonly SheetView sheet;
        internal HeaderArea(SheetView sheet) { this.sheet = sheet; }
        public StyleInfo DefaultStyle { get; } = new StyleInfo();
        public bool Visible { get => visible; set { visible = value; sheet?.FpSpread?.OnLayoutChanged(sheet); } }
        bool visible = true;
        public HeaderColumns Columns { get; } = new HeaderColumns();
    }

    public class HeaderColumns
    {
        public HeaderColumn Default { get; } = new HeaderColumn();
    }

    public class HeaderColumn
    {
        public bool Resizable { get; set; } = true;
    }

    public class Cells
    {
        readonly SheetView sheet;
        internal Cells(SheetView sheet) { this.sheet = sheet; }
        public Cell this[int row, int column] => new Cell(sheet, row, column, row, column);
        /// <summary>A block of cells: what is set on it goes to each cell, what is read comes from the first.</summary>
        public Cell this[int row, int column, int row2, int column2] => new Cell(sheet, row, column, row2, column2);
        public Cell Get(int row, int column) => this[row, column];
    }

    /// <summary>A handle on one cell, or on a block of cells, of a sheet.</summary>
    public class Cell
    {
        readonly SheetView sheet;
        readonly int row, column, row2, column2;
        internal Cell(SheetView sheet, int row, int column) : this(sheet, row, column, row, column) { }
        internal Cell(SheetView sheet, int row, int column, int row2, int column2)
        { this.sheet = sheet; this.row = row; this.column = column; this.row2 = Math.Max(row, row2); this.column2 = Math.Max(column, column2); }

        CellData Peek => sheet.Data(row, column, false);

        void Each(Action<int, int> set)
        {
            for (int r = row; r <= row2; r++)
                for (int c = column; c <= column2; c++) set(r, c);
        }

        void EachData(Action<CellData> set)
        {
            Each((r, c) => set(sheet.Data(r, c, true)));
            sheet.FpSpread?.OnCellContentChanged(sheet, row, column);
        }

        public Row Row => new Row(sheet, row);
        public Column Column => new Column(sheet, column);

        public object Value { get => sheet.GetValue(row, column); set => Each((r, c) => sheet.SetValue(r, c, value)); }
        public string Text { get => sheet.GetText(row, column); set => Each((r, c) => sheet.SetText(r, c, value)); }
        public string Formula { get => sheet.GetFormula(row, column); set => Each((r, c) => sheet.SetFormula(r, c, value)); }
        public void ResetFormula() => Formula = "";

        public ICellType CellType { get => Peek?.CellType; set => EachData(d => d.CellType = value); }

        public bool Locked
        {
            get => Peek?.Locked ?? (row < sheet.RowList.Count ? sheet.RowList[row].Locked : null)
                ?? (column < sheet.ColumnList.Count ? sheet.ColumnList[column].Locked : null) ?? sheet.DefaultStyle.Locked;
            set => EachData(d => d.Locked = value);
        }

        public bool CanFocus { get => Peek?.CanFocus ?? true; set => EachData(d => d.CanFocus = value); }
        public string Note { get => Peek?.Note; set => EachData(d => d.Note = value); }
        public NoteStyle NoteStyle { get => Peek?.NoteStyle ?? NoteStyle.PopupNote; set => EachData(d => d.NoteStyle = value); }
        public void ResetNote() => Note = null;

        public Color BackColor { get => Peek?.BackColor ?? Color.Empty; set => EachData(d => d.BackColor = value); }
        public void ResetBackColor() => BackColor = Color.Empty;
        public Color ForeColor { get => Peek?.ForeColor ?? Color.Empty; set => EachData(d => d.ForeColor = value); }
        public Font Font { get => Peek?.Font; set => EachData(d => d.Font = value); }
        public FarPoint.Win.LineBorder Border { get => Peek?.Border; set => EachData(d => d.Border = value); }
        public CellHorizontalAlignment HorizontalAlignment { get => Peek?.HAlign ?? CellHorizontalAlignment.General; set => EachData(d => d.HAlign = value); }
    }

    public class Rows
    {
        readonly SheetView sheet;
        internal Rows(SheetView sheet) { this.sheet = sheet; }
        public Row this[int row] => new Row(sheet, row);
        /// <summary>The rows from row to row2: what is set on it goes to each.</summary>
        public Row this[int row, int row2] => new Row(sheet, row, row2);
        public int Count { get => sheet.RowCount; set => sheet.RowCount = value; }
        public void Add(int row, int count) => sheet.AddRows(row, count);
        public void Remove(int row, int count) => sheet.RemoveRows(row, count);
    }

    public class Row
    {
        readonly SheetView sheet;
        readonly int last;
        internal Row(SheetView sheet, int index) : this(sheet, index, index) { }
        internal Row(SheetView sheet, int index, int last) { this.sheet = sheet; Index = index; this.last = Math.Max(index, last); }
        public int Index { get; }

        RowData Peek => Index >= 0 && Index < sheet.RowList.Count ? sheet.RowList[Index] : null;

        void Each(Action<RowData> set)
        {
            if (Index < 0) return;
            sheet.Data(last, 0, true);
            for (int r = Index; r <= last; r++) set(sheet.RowList[r]);
            sheet.FpSpread?.OnLayoutChanged(sheet);
        }

        public bool Visible { get => Peek?.Visible ?? true; set => Each(d => d.Visible = value); }
        public float Height { get => Peek == null || Peek.Height < 0 ? 20 : Peek.Height; set => Each(d => d.Height = value); }
        public bool Locked { get => Peek?.Locked ?? false; set => Each(d => d.Locked = value); }
        public Color BackColor { get => Peek?.BackColor ?? Color.Empty; set => Each(d => d.BackColor = value); }
        public ICellType CellType { get => Peek?.CellType; set => Each(d => d.CellType = value); }

        /// <summary>The height the row's texts need: one line, or more where a wrapping text cell needs them.</summary>
        public float GetPreferredHeight()
        {
            float best = 20;
            RowData data = Peek;
            if (data == null) return best;
            foreach (var p in data.Cells)
            {
                if (!(sheet.TypeOf(Index, p.Key) is TextCellType t && (t.WordWrap || t.Multiline)) || p.Key >= sheet.ColumnList.Count) continue;
                string text = sheet.GetText(Index, p.Key);
                if (string.IsNullOrEmpty(text)) continue;
                float w = Math.Max(8, sheet.ColumnList[p.Key].Width - 4);
                SizeF size = Measure.MeasureString(text, p.Value.Font ?? System.Windows.Forms.Control.DefaultFont, (int)w);
                best = Math.Max(best, size.Height + 4);
            }
            return best;
        }

        static readonly Graphics Measure = Graphics.FromImage(new Bitmap(1, 1));
    }

    public class Columns
    {
        readonly SheetView sheet;
        internal Columns(SheetView sheet) { this.sheet = sheet; }
        public Column this[int column] => new Column(sheet, column);
        public int Count { get => sheet.ColumnCount; set => sheet.ColumnCount = value; }
    }

    public class Column
    {
        readonly SheetView sheet;
        internal Column(SheetView sheet, int index) { this.sheet = sheet; Index = index; }
        public int Index { get; }

        ColumnData D { get { if (Index >= sheet.ColumnCount) sheet.ColumnCount = Index + 1; return sheet.ColumnList[Index]; } }
        ColumnData Peek => Index >= 0 && Index < sheet.ColumnList.Count ? sheet.ColumnList[Index] : null;

        public bool Visible { get => Peek?.Visible ?? true; set { D.Visible = value; sheet.FpSpread?.OnLayoutChanged(sheet); } }
        public float Width { get => Peek?.Width ?? 64; set { D.Width = value; sheet.FpSpread?.OnLayoutChanged(sheet); } }
        public bool Locked { get => Peek?.Locked ?? false; set => D.Locked = value; }
        public Color BackColor { get => Peek?.BackColor ?? Color.Empty; set { D.BackColor = value; sheet.FpSpread?.OnCellContentChanged(sheet, 0, Index); } }
        public ICellType CellType { get => Peek?.CellType; set => D.CellType = value; }
    }
}

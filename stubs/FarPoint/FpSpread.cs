// Stands in for the FarPoint Spread grid control (FarPoint.Win.Spread.FpSpread): a Windows Forms
// control holding a workbook of sheets, showing the active one in an editable grid (a DataGridView)
// with sheet tabs below, raising the grid events the tax program handles. OpenExcel reads a
// workbook through NPOI. Printing draws the cell texts and grid lines page by page.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using NPOI.SS.UserModel;

namespace FarPoint.Win.Spread
{
    public enum SpreadActions { None, MoveToNextSheet, MoveToPreviousSheet }

    public class Keystroke
    {
        public Keystroke(Keys keyCode, Keys modifiers) { KeyCode = keyCode; Modifiers = modifiers; }
        public Keys KeyCode { get; }
        public Keys Modifiers { get; }
        internal Keys KeyData => KeyCode | Modifiers;
    }

    public class InputMap
    {
        internal readonly Dictionary<Keys, object> Map = new Dictionary<Keys, object>();
        public void Put(Keystroke keystroke, object action) => Map[keystroke.KeyData] = action;
    }

    /// <summary>A scroll bar of the spread (the grid's own bars do the scrolling).</summary>
    public class FpScrollBar : VScrollBar { }

    public class SheetTab
    {
        readonly FpSpread spread;
        readonly int index;
        internal SheetTab(FpSpread spread, int index) { this.spread = spread; this.index = index; }
        public Color BackColor
        {
            get => spread.TabColors.TryGetValue(index, out Color c) ? c : Color.Empty;
            set { spread.TabColors[index] = value; spread.RefreshTabs(); }
        }
    }

    public class TabStrip
    {
        public bool Editable { get; set; }
        readonly FpSpread spread;
        internal TabStrip(FpSpread spread) { this.spread = spread; }
        public SheetTab this[int index] => new SheetTab(spread, index);
    }

    public class SheetViewCollection
    {
        readonly FpSpread spread;
        internal readonly List<SheetView> List = new List<SheetView>();
        internal SheetViewCollection(FpSpread spread) { this.spread = spread; }

        /// <summary>A sheet put in the place of another takes over that sheet's place in the workbook, so formulas pointing there see it.</summary>
        public SheetView this[int index]
        {
            get => List[index];
            set
            {
                SheetView old = List[index];
                if (old != value && old.Sheet != value.Sheet && old.Book == spread.Book) spread.MoveInto(value, old.Sheet);
                List[index] = spread.Adopt(value);
                spread.SheetsChanged();
            }
        }

        /// <summary>Setting a larger count adds empty sheets; a smaller one drops the last sheets.</summary>
        public int Count
        {
            get => List.Count;
            set
            {
                while (List.Count > value) List.RemoveAt(List.Count - 1);
                while (List.Count < value) List.Add(spread.Adopt(new SheetView("Sheet" + (List.Count + 1))));
                spread.SheetsChanged();
            }
        }

        public void Add(SheetView sheet) { List.Add(spread.Adopt(sheet)); spread.SheetsChanged(); }
        public void AddRange(SheetView[] sheets) { foreach (var s in sheets) List.Add(spread.Adopt(s)); spread.SheetsChanged(); }
        public void RemoveAt(int index) { List.RemoveAt(index); spread.SheetsChanged(); }
    }

    public partial class FpSpread : Control, System.ComponentModel.ISupportInitialize
    {
        internal IWorkbook Book = new NPOI.HSSF.UserModel.HSSFWorkbook();
        IFormulaEvaluator evaluator;
        internal IFormulaEvaluator Evaluator => evaluator ?? (evaluator = Book.GetCreationHelper().CreateFormulaEvaluator());
        internal readonly Dictionary<int, Color> TabColors = new Dictionary<int, Color>();
        readonly Dictionary<InputMapMode, InputMap> inputMaps = new Dictionary<InputMapMode, InputMap>();
        int activeSheetIndex;
        int layoutSuspended;

        public FpSpread()
        {
            Sheets = new SheetViewCollection(this);
            TabStrip = new TabStrip(this);
            BuildView();
        }

        public SheetViewCollection Sheets { get; }
        public TabStrip TabStrip { get; }

        public SheetView ActiveSheet => Sheets.Count == 0 ? null : Sheets[Math.Min(activeSheetIndex, Sheets.Count - 1)];

        public int ActiveSheetIndex
        {
            get => Sheets.Count == 0 ? -1 : Math.Min(activeSheetIndex, Sheets.Count - 1);
            set { activeSheetIndex = Math.Max(0, value); ShowSheet(); }
        }

        // ---- settings the designer parts and the program set (kept, little effect) ----
        public TextTipPolicy TextTipPolicy { get; set; }
        public TabStripPolicy TabStripPolicy { get => tabPolicy; set { tabPolicy = value; if (tabs != null) tabs.Visible = value != TabStripPolicy.Never; } }
        TabStripPolicy tabPolicy;
        public SplitBoxPolicy ColumnSplitBoxPolicy { get; set; }
        public SplitBoxPolicy RowSplitBoxPolicy { get; set; }
        public ScrollBarPolicy HorizontalScrollBarPolicy { get; set; }
        public ButtonDrawModes ButtonDrawMode { get; set; }
        public FarPoint.Win.VisualStyles VisualStyles { get; set; }
        /// <summary>With a permanent edit mode the active cell is always being edited.</summary>
        public bool EditModePermanent
        {
            get => grid.EditMode == DataGridViewEditMode.EditOnEnter;
            set => grid.EditMode = value ? DataGridViewEditMode.EditOnEnter : DataGridViewEditMode.EditOnKeystrokeOrF2;
        }
        public DefaultSpreadSkins Skin { get; set; }
        public bool AllowEditOverflow { get; set; }
        public System.Windows.Forms.BorderStyle BorderStyle { get; set; }
        public bool TabStripInsertTab { get; set; }
        public bool SkipMouseProcessing { get; set; }
        public int VerticalScrollBarSmallChange { get; set; }
        public int HorizontalScrollBarSmallChange { get; set; }
        public object InterfaceRenderer { get; set; }
        public object FocusRenderer { get; set; }
        public bool AllowUserFormulas { get; set; }
        public void SetCursor(CursorType type, Cursor cursor) { }
        public bool EditModeReplace { get; set; }
        public bool AllowDragDrop { get; set; }
        public bool AllowCellOverflow { get; set; }
        public bool AllowColumnMove { get; set; }
        public bool AllowRowMove { get; set; }
        public bool AllowSheetMove { get; set; }
        public FpScrollBar VerticalScrollBar { get; } = new FpScrollBar();
        public FpScrollBar HorizontalScrollBar { get; } = new FpScrollBar();

        public bool IsLayoutSuspended => layoutSuspended > 0;
        public new void SuspendLayout() { layoutSuspended++; base.SuspendLayout(); }
        public new void ResumeLayout() { ResumeLayout(true); }
        public new void ResumeLayout(bool performLayout)
        {
            if (layoutSuspended > 0) layoutSuspended--;
            base.ResumeLayout(performLayout);
            if (layoutSuspended == 0 && layoutDirty) ShowSheet();
        }

        public InputMap GetInputMap(InputMapMode mode)
        {
            if (!inputMaps.TryGetValue(mode, out InputMap map)) inputMaps[mode] = map = new InputMap();
            return map;
        }

        public void BeginInit() { }
        public void EndInit() { ShowSheet(); }

        /// <summary>The grid and tabs inside stay when the program clears the spread's controls.</summary>
        protected override ControlCollection CreateControlsInstance() => new SpreadControls(this);

        class SpreadControls : ControlCollection
        {
            readonly FpSpread owner;
            public SpreadControls(FpSpread owner) : base(owner) { this.owner = owner; }
            public override void Clear()
            {
                for (int i = Count - 1; i >= 0; i--)
                    if (this[i] != owner.grid && this[i] != owner.tabs) RemoveAt(i);
            }
        }

        // ---- events ----
        public event ChangeEventHandler Change;
        public event EditorNotifyEventHandler EditChange;
        public event EditorNotifyEventHandler ButtonClicked;
        public event EditorNotifyEventHandler ComboSelChange;
        public event EditorNotifyEventHandler ComboCloseUp;
        public event EditorNotifyEventHandler ComboDropDown;
        public event CellClickEventHandler CellClick;
        public event LeaveCellEventHandler LeaveCell;
        public event SheetTabClickEventHandler SheetTabClick;
        public event EventHandler EditModeOn;
        public event EventHandler EditModeOff;
        public event EditModeStartingEventHandler EditModeStarting;
        public event TopChangeEventHandler TopChange;
        public event ScrollTipFetchEventHandler ScrollTipFetch;
        public event DialogKeyEventHandler DialogKey;
        /// <summary>Raised before a calendar or calculator pops up over a cell; this grid has none.</summary>
        public event SubEditorOpeningEventHandler SubEditorOpening { add { } remove { } }

        /// <summary>The control that edits the active cell while the grid is in edit mode.</summary>
        public Control EditingControl => grid?.EditingControl ?? idleEditor;
        readonly TextBox idleEditor = new TextBox();

        /// <summary>Setting false ends editing of the active cell.</summary>
        public bool EditMode
        {
            get => grid != null && grid.IsCurrentCellInEditMode;
            set { if (grid == null) return; if (value) grid.BeginEdit(true); else grid.EndEdit(); }
        }

        public void StopCellEditing() => grid?.EndEdit();

        // ---- the workbook ----

        /// <summary>Puts a sheet into this spread's workbook (a sheet made elsewhere has its cells moved over).</summary>
        internal SheetView Adopt(SheetView sheet)
        {
            if (sheet.Book != Book)
            {
                ISheet target = Book.CreateSheet(UniqueName(sheet.SheetName));
                CopyNpoiSheet(sheet.Sheet, target);
                sheet.Book = Book;
                sheet.Sheet = target;
            }
            sheet.FpSpread = this;
            return sheet;
        }

        /// <summary>Moves a sheet's values and formulas into the workbook sheet target, dropping what target held.</summary>
        internal void MoveInto(SheetView sheet, ISheet target)
        {
            for (int r = target.LastRowNum; r >= 0; r--)
            {
                IRow row = target.GetRow(r);
                if (row != null) target.RemoveRow(row);
            }
            while (target.NumMergedRegions > 0) target.RemoveMergedRegion(0);
            CopyNpoiSheet(sheet.Sheet, target);
            sheet.Book = Book;
            sheet.Sheet = target;
            sheet.FpSpread = this;
            string name = sheet.SheetName;
            sheet.SheetName = name;
        }

        string UniqueName(string name)
        {
            name = SheetView.SafeSheetName(name);
            if (name.Length > 28) name = name.Substring(0, 28);
            string n = name;
            for (int i = 1; Book.GetSheetIndex(n) >= 0; i++) n = name + "~" + i;
            return n;
        }

        static void CopyNpoiSheet(ISheet from, ISheet to)
        {
            for (int r = from.FirstRowNum; r <= from.LastRowNum; r++)
            {
                IRow src = from.GetRow(r);
                if (src == null) continue;
                IRow dst = to.CreateRow(r);
                foreach (ICell c in src.Cells)
                {
                    ICell d = dst.CreateCell(c.ColumnIndex);
                    switch (c.CellType)
                    {
                        case NPOI.SS.UserModel.CellType.Formula:
                            // A formula naming a sheet the other workbook lacks keeps its last result.
                            try { d.SetCellFormula(c.CellFormula); }
                            catch (Exception)
                            {
                                if (c.CachedFormulaResultType == NPOI.SS.UserModel.CellType.Numeric) d.SetCellValue(c.NumericCellValue);
                                else if (c.CachedFormulaResultType == NPOI.SS.UserModel.CellType.String) d.SetCellValue(c.StringCellValue);
                            }
                            break;
                        case NPOI.SS.UserModel.CellType.Numeric: d.SetCellValue(c.NumericCellValue); break;
                        case NPOI.SS.UserModel.CellType.String: d.SetCellValue(c.StringCellValue); break;
                        case NPOI.SS.UserModel.CellType.Boolean: d.SetCellValue(c.BooleanCellValue); break;
                    }
                }
            }
        }

        internal void SheetsChanged()
        {
            evaluator?.ClearAllCachedResultValues();
            ShowSheet();
        }

        /// <summary>
        /// Reads an Excel workbook (the .xls templates) into the spread: one sheet per workbook
        /// sheet with its values, formulas, column widths, row heights, hidden rows and columns,
        /// merged cells, fill colours and number formats. Returns false when the file can't be read.
        /// </summary>
        public bool OpenExcel(string fileName) => OpenExcel(fileName, FarPoint.Excel.ExcelOpenFlags.NoFlagsSet);

        public bool OpenExcel(string fileName, FarPoint.Excel.ExcelOpenFlags flags)
        {
            try
            {
                using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    return OpenExcel(fs, flags);
            }
            catch (Exception) { return false; }
        }

        public bool OpenExcel(Stream stream, FarPoint.Excel.ExcelOpenFlags flags)
        {
            IWorkbook book;
            try { book = WorkbookFactory.Create(stream); }
            catch (Exception) { return false; }
            ExcelImport.Load(this, book, (flags & FarPoint.Excel.ExcelOpenFlags.DataOnly) != 0);
            return true;
        }

        internal void Replace(IWorkbook book, List<SheetView> sheets, int active)
        {
            Book = book;
            evaluator = null;
            TabColors.Clear();
            Sheets.List.Clear();
            foreach (var s in sheets) { s.FpSpread = this; Sheets.List.Add(s); }
            activeSheetIndex = Math.Max(0, active);
            ShowSheet();
        }

        /// <summary>
        /// Looks for text in a block of a sheet, row by row; gives the first matching cell in
        /// foundRow/foundColumn (-1 when none) and returns its text.
        /// </summary>
        public string Search(int sheetIndex, string searchString, bool exactMatch, bool matchCase, bool regularExpression,
            bool searchNotes, int startRow, int startColumn, int endRow, int endColumn, ref int foundRow, ref int foundColumn)
        {
            foundRow = foundColumn = -1;
            SheetView s = Sheets[sheetIndex];
            var cmp = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            for (int r = Math.Max(0, startRow); r <= Math.Min(endRow, s.RowCount - 1); r++)
                for (int c = Math.Max(0, startColumn); c <= endColumn; c++)
                {
                    string text = s.GetText(r, c);
                    bool hit = regularExpression
                        ? System.Text.RegularExpressions.Regex.IsMatch(text, searchString, matchCase ? 0 : System.Text.RegularExpressions.RegexOptions.IgnoreCase)
                        : exactMatch ? string.Equals(text, searchString, cmp) : text.IndexOf(searchString, cmp) >= 0;
                    if (hit) { foundRow = r; foundColumn = c; return text; }
                }
            return "";
        }

        public void SetViewportTopRow(int rowViewportIndex, int row)
        {
            if (grid == null || row < 0 || row >= grid.RowCount) return;
            try { grid.FirstDisplayedScrollingRowIndex = row; } catch (InvalidOperationException) { }
        }

        /// <summary>The cell's rectangle in the control's coordinates.</summary>
        public Rectangle GetCellRectangle(int rowViewportIndex, int columnViewportIndex, int row, int column)
        {
            if (grid == null || row < 0 || column < 0 || row >= grid.RowCount || column >= grid.ColumnCount) return Rectangle.Empty;
            Rectangle r = grid.GetCellDisplayRectangle(column, row, false);
            r.Offset(grid.Location);
            return r;
        }

        // ---- printing ----

        public void SetPrintInfo(PrintInfo info, int sheetIndex) => Sheets[sheetIndex].PrintInfo = info;

        public int GetPrintPageCount(int sheetIndex) => SpreadPrinter.Pages(Sheets[sheetIndex], new Rectangle(0, 0, 750, 1000)).Count;

        public int GetOwnerPrintPageCount(Graphics g, Rectangle rect, int sheetIndex) => SpreadPrinter.Pages(Sheets[sheetIndex], rect).Count;

        public void OwnerPrintDraw(Graphics g, Rectangle rect, int sheetIndex, int pageNumber) => SpreadPrinter.Draw(g, rect, Sheets[sheetIndex], pageNumber);

        /// <summary>The first rows of the printed pages after the first.</summary>
        public int[] GetRowPageBreaks(int sheetIndex, bool unused)
            => SpreadPrinter.Pages(Sheets[sheetIndex], new Rectangle(0, 0, 750, 1000)).Skip(1).Select(p => p.First).ToArray();

        /// <summary>The action the input maps give a key, if any.</summary>
        internal SpreadActions? ActionOf(Keys keyData)
        {
            foreach (InputMap map in inputMaps.Values)
                if (map.Map.TryGetValue(keyData, out object action) && action is SpreadActions a) return a;
            return null;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            SpreadActions? a = ActionOf(keyData);
            if (a == SpreadActions.MoveToNextSheet || a == SpreadActions.MoveToPreviousSheet)
            {
                int step = a == SpreadActions.MoveToNextSheet ? 1 : -1, next = ActiveSheetIndex + step;
                // Hidden sheets are passed over.
                while (next >= 0 && next < Sheets.Count && !Sheets[next].Visible) next += step;
                if (next >= 0 && next < Sheets.Count) ActiveSheetIndex = next;
                return true;
            }
            DialogKey?.Invoke(this, new DialogKeyEventArgs());
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}

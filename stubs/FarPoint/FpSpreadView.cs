// Stands in for the on-screen part of the FarPoint Spread grid control: the active sheet shown in a
// DataGridView (virtual mode: texts come from the sheet, edits go back through the cell type) and
// a strip of sheet tabs; mouse and keyboard actions raise the spread's events.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    public partial class FpSpread
    {
        SpreadGrid grid;

        /// <summary>
        /// The grid raises the spread's CellClick on mouse down, before the active cell moves, and
        /// leaves a key mapped to SpreadActions.None to the key events (no move of its own).
        /// </summary>
        class SpreadGrid : DataGridView
        {
            public Action<int, int, MouseButtons> CellDown;
            public Func<Keys, bool> Inert = k => false;
            protected override bool ProcessDialogKey(Keys keyData) => !Inert(keyData) && base.ProcessDialogKey(keyData);
            protected override bool ProcessDataGridViewKey(KeyEventArgs e) => !Inert(e.KeyData) && base.ProcessDataGridViewKey(e);
            // Mono's grid edits a new current cell at once (EditOnEnter) and gives its editor the focus, even
            // while another control of the window has it; the spread edits only where the user is.
            public override bool BeginEdit(bool selectAll) => (ContainsFocus || TopLevelControl?.ContainsFocus != true) && base.BeginEdit(selectAll);
            protected override void OnMouseDown(MouseEventArgs e)
            {
                HitTestInfo hit = HitTest(e.X, e.Y);
                if (hit.Type == DataGridViewHitTestType.Cell) CellDown?.Invoke(hit.RowIndex, hit.ColumnIndex, e.Button);
                base.OnMouseDown(e);
            }
        }
        ToolStrip tabs;
        SheetView shown;
        bool layoutDirty;
        int quiet;
        int MinRowHeight => Font.Height + 8;
        int lastRow = -1, lastColumn = -1;

        void BuildView()
        {
            // Users can select only one cell at a time here, whereas Spread by default lets them
            // select a block of cells.
            grid = new SpreadGrid
            {
                Dock = DockStyle.Fill,
                VirtualMode = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                SelectionMode = DataGridViewSelectionMode.CellSelect,
                MultiSelect = false,
                RowHeadersWidth = 50,
                BackgroundColor = SystemColors.Control,
                EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing,
            };
            grid.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
            tabs = new ToolStrip { Dock = DockStyle.Bottom, GripStyle = ToolStripGripStyle.Hidden, RenderMode = ToolStripRenderMode.System };
            Controls.Add(grid);
            Controls.Add(tabs);

            grid.CellValueNeeded += (s, e) =>
            {
                if (shown == null) return;
                ICellType t = shown.TypeOf(e.RowIndex, e.ColumnIndex);
                e.Value = t is CheckBoxCellType ? (CheckBoxCellType.IsChecked(shown.GetValue(e.RowIndex, e.ColumnIndex)) ? "☑" : "☐")
                    : shown.GetText(e.RowIndex, e.ColumnIndex);
            };
            grid.CellValuePushed += (s, e) =>
            {
                if (shown == null) return;
                string text = Convert.ToString(e.Value);
                ICellType type = shown.TypeOf(e.RowIndex, e.ColumnIndex);
                if (type is MaskCellType mask) text = mask.Fill(text);
                // An over-long text is cut after the edit ends, whereas Spread's editor stops
                // taking keystrokes at MaxLength.
                if (type is TextCellType textType && textType.MaxLength > 0 && text.Length > textType.MaxLength) text = text.Substring(0, textType.MaxLength);
                // A number outside the cell's range is not taken.
                if (type is NumberCellType number && number.Parse(text) is object parsed && NumberCellType.TryNumber(parsed, out double typed) && (typed > number.MaximumValue || typed < number.MinimumValue)) return;
                if (text == shown.GetText(e.RowIndex, e.ColumnIndex)) return;
                shown.SetText(e.RowIndex, e.ColumnIndex, text);
                Change?.Invoke(this, new ChangeEventArgs(e.RowIndex, e.ColumnIndex));
            };
            grid.CellFormatting += FormatCell;
            grid.CellPainting += PaintCell;
            grid.CellBeginEdit += BeginCellEdit;
            grid.CellEndEdit += (s, e) => EditModeOff?.Invoke(this, EventArgs.Empty);
            grid.EditingControlShowing += (s, e) =>
            {
                e.Control.TextChanged -= EditorTextChanged;
                e.Control.TextChanged += EditorTextChanged;
                EditModeOn?.Invoke(this, EventArgs.Empty);
            };
            grid.Inert = k => ActionOf(k) == SpreadActions.None;
            // What happens on the grid happens on the spread for the program's handlers.
            grid.KeyPress += (s, e) => OnKeyPress(e);
            grid.MouseMove += (s, e) => OnMouseMove(e);
            grid.MouseHover += (s, e) => OnMouseHover(e);
            grid.MouseWheel += (s, e) => OnMouseWheel(e);
            grid.CellDown = (r, c, button) =>
            {
                if (shown != null) CellClick?.Invoke(this, new CellClickEventArgs(r, c));
            };
            grid.CellClick += (s, e) =>
            {
                if (shown == null || e.RowIndex < 0 || e.ColumnIndex < 0 || IsLocked(e.RowIndex, e.ColumnIndex)) return;
                ICellType t = shown.TypeOf(e.RowIndex, e.ColumnIndex);
                if (t is CheckBoxCellType)
                {
                    shown.SetValue(e.RowIndex, e.ColumnIndex, !CheckBoxCellType.IsChecked(shown.GetValue(e.RowIndex, e.ColumnIndex)));
                    ButtonClicked?.Invoke(this, new EditorNotifyEventArgs(e.RowIndex, e.ColumnIndex));
                    Change?.Invoke(this, new ChangeEventArgs(e.RowIndex, e.ColumnIndex));
                }
                else if (t is ButtonCellType)
                    ButtonClicked?.Invoke(this, new EditorNotifyEventArgs(e.RowIndex, e.ColumnIndex));
                else if (t is ComboBoxCellType combo)
                    DropCombo(combo, e.RowIndex, e.ColumnIndex);
            };
            grid.CurrentCellChanged += (s, e) =>
            {
                if (shown == null || quiet > 0 || grid.CurrentCell == null) return;
                int r = grid.CurrentCell.RowIndex, c = grid.CurrentCell.ColumnIndex;
                if (lastRow >= 0 && (r != lastRow || c != lastColumn))
                {
                    var leave = new LeaveCellEventArgs(lastRow, lastColumn, r, c);
                    LeaveCell?.Invoke(this, leave);
                    if (leave.Cancel)
                    {
                        // The handler keeps the active cell where it was.
                        int backRow = lastRow, backColumn = lastColumn;
                        BeginInvoke((Action)(() =>
                        {
                            quiet++;
                            try { grid.CurrentCell = grid[backColumn, backRow]; } catch (InvalidOperationException) { }
                            quiet--;
                        }));
                        return;
                    }
                }
                lastRow = r; lastColumn = c;
                quiet++;
                shown.SetActiveCell(r, c);
                quiet--;
            };
            var tip = new ToolTip();
            grid.Scroll += (s, e) =>
            {
                if (e.ScrollOrientation != ScrollOrientation.VerticalScroll || e.OldValue == e.NewValue) return;
                TopChange?.Invoke(this, new TopChangeEventArgs());
                var args = new ScrollTipFetchEventArgs(grid.FirstDisplayedScrollingRowIndex);
                ScrollTipFetch?.Invoke(this, args);
                if (args.ShowTip) tip.Show(args.TipText, this, Width - 160, 4, 1000);
            };
        }

        void EditorTextChanged(object sender, EventArgs e)
        {
            if (grid.CurrentCell == null) return;
            EditChange?.Invoke(this, new EditorNotifyEventArgs(grid.CurrentCell.RowIndex, grid.CurrentCell.ColumnIndex));
        }

        bool IsLocked(int row, int column) => shown.Protect && new Cell(shown, row, column).Locked;

        void BeginCellEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            ICellType t = shown?.TypeOf(e.RowIndex, e.ColumnIndex);
            if (shown == null || IsLocked(e.RowIndex, e.ColumnIndex) || !new Cell(shown, e.RowIndex, e.ColumnIndex).CanFocus
                || t is CheckBoxCellType || t is ButtonCellType || t is ComboBoxCellType combo && !combo.Editable)
            {
                e.Cancel = true;
                return;
            }
            var starting = new EditModeStartingEventArgs();
            EditModeStarting?.Invoke(this, starting);
            if (starting.Cancel) { e.Cancel = true; return; }
        }

        /// <summary>Shows the combo box's items under the cell; a pick sets the cell and raises the combo events.</summary>
        void DropCombo(ComboBoxCellType combo, int row, int column)
        {
            ComboDropDown?.Invoke(this, new EditorNotifyEventArgs(row, column));
            // The list may show up to eight items even when MaxDrop is smaller, whereas Spread
            // limits the drop-down to MaxDrop items.
            var menu = new ContextMenuStrip { MaximumSize = new Size(0, Math.Max(8, combo.MaxDrop) * 24), MinimumSize = new Size(combo.ListWidth, 0) };
            string[] items = combo.Items ?? new string[0];
            for (int i = 0; i < items.Length; i++)
            {
                int index = i;
                menu.Items.Add(items[i], null, (s, e) =>
                {
                    shown.SetValue(row, column, items[index]);
                    ComboSelChange?.Invoke(this, new EditorNotifyEventArgs(row, column));
                    Change?.Invoke(this, new ChangeEventArgs(row, column));
                });
            }
            // The pick is handled after the list closes; the close-up comes after it.
            menu.Closed += (s, e) => BeginInvoke((Action)(() => ComboCloseUp?.Invoke(this, new EditorNotifyEventArgs(row, column))));
            Rectangle rect = grid.GetCellDisplayRectangle(column, row, false);
            menu.Show(grid, new Point(rect.Left, rect.Bottom));
        }

        void FormatCell(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (shown == null || e.RowIndex < 0 || e.ColumnIndex < 0) return;
            CellData d = shown.Data(e.RowIndex, e.ColumnIndex, false);
            RowData row = e.RowIndex < shown.RowList.Count ? shown.RowList[e.RowIndex] : null;
            ColumnData col = e.ColumnIndex < shown.ColumnList.Count ? shown.ColumnList[e.ColumnIndex] : null;
            Color back = d != null && !d.BackColor.IsEmpty ? d.BackColor
                : row != null && !row.BackColor.IsEmpty ? row.BackColor
                : col != null && !col.BackColor.IsEmpty ? col.BackColor : Color.White;
            e.CellStyle.BackColor = back;
            if (d != null && !d.ForeColor.IsEmpty) e.CellStyle.ForeColor = d.ForeColor;
            if (d?.Font != null) e.CellStyle.Font = d.Font;
            object v = shown.GetValue(e.RowIndex, e.ColumnIndex);
            ICellType t = shown.TypeOf(e.RowIndex, e.ColumnIndex);
            bool number = t is NumberCellType || ((t == null || t is GeneralCellType) && v != null && !(v is string) && NumberCellType.TryNumber(v, out _));
            HorizontalAlignment? align = d?.HAlign == CellHorizontalAlignment.Center ? HorizontalAlignment.Center
                : d?.HAlign == CellHorizontalAlignment.Right || (d?.HAlign == CellHorizontalAlignment.General && number) ? HorizontalAlignment.Right
                : (HorizontalAlignment?)null;
            e.CellStyle.Alignment = align == HorizontalAlignment.Center ? DataGridViewContentAlignment.MiddleCenter
                : align == HorizontalAlignment.Right ? DataGridViewContentAlignment.MiddleRight
                : t is CheckBoxCellType || t is ButtonCellType ? DataGridViewContentAlignment.MiddleCenter
                : DataGridViewContentAlignment.MiddleLeft;
            if (t is TextCellType text && text.WordWrap) e.CellStyle.WrapMode = DataGridViewTriState.True;
            if (!string.IsNullOrEmpty(d?.Note)) grid.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = d.Note;
        }

        /// <summary>The merged block each covered cell belongs to: its top left cell.</summary>
        readonly System.Collections.Generic.Dictionary<(int, int), (int, int)> spans = new System.Collections.Generic.Dictionary<(int, int), (int, int)>();

        /// <summary>
        /// Draws merged blocks as one cell, lets a left-aligned text run on over the empty cells to
        /// its right (AllowCellOverflow), and adds the cells' own borders, the red corner of a note
        /// and the arrow of a combo box.
        /// </summary>
        void PaintCell(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (shown == null || e.RowIndex < 0 || e.ColumnIndex < 0) return;
            int row = e.RowIndex, column = e.ColumnIndex;
            bool merged = spans.TryGetValue((row, column), out var anchor);
            CellData d = shown.Data(row, column, false);
            ICellType type = shown.TypeOf(row, column);
            if (type is BaseCellType own && own.GetType().Assembly != typeof(BaseCellType).Assembly)
            {
                // A cell type of the program's own draws its cells itself.
                var look = new Appearance { BackColor = e.CellStyle.BackColor, ForeColor = e.CellStyle.ForeColor, Font = e.CellStyle.Font };
                own.PaintCell(e.Graphics, e.CellBounds, look, shown.GetValue(row, column), (e.State & DataGridViewElementStates.Selected) != 0, IsLocked(row, column), 1f);
                e.Handled = true;
                return;
            }
            bool combo = type is ComboBoxCellType;
            int owner = !merged && AllowCellOverflow ? OverflowOwner(row, column, e.CellStyle.Font) : -1;
            if (!merged && owner < 0 && d?.Border == null && string.IsNullOrEmpty(d?.Note) && !combo) return;
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            if (merged)
            {
                CellData a = shown.Data(anchor.Item1, anchor.Item2, false);
                Rectangle block = e.CellBounds;
                for (int c = anchor.Item2; c < column; c++) if (grid.Columns[c].Visible) block.X -= grid.Columns[c].Width;
                for (int r = anchor.Item1; r < row; r++) if (grid.Rows[r].Visible) block.Y -= grid.Rows[r].Height;
                block.Width = 0; block.Height = 0;
                for (int c = anchor.Item2; c < anchor.Item2 + a.ColumnSpan && c < grid.ColumnCount; c++) if (grid.Columns[c].Visible) block.Width += grid.Columns[c].Width;
                for (int r = anchor.Item1; r < anchor.Item1 + a.RowSpan && r < grid.RowCount; r++) if (grid.Rows[r].Visible) block.Height += grid.Rows[r].Height;
                DrawText(e, a.BackColor.IsEmpty ? e.CellStyle.BackColor : a.BackColor, shown.GetText(anchor.Item1, anchor.Item2), a.Font ?? e.CellStyle.Font,
                    a.ForeColor.IsEmpty ? e.CellStyle.ForeColor : a.ForeColor, block, TextFormatFlags.WordBreak
                    | (a.HAlign == CellHorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter : a.HAlign == CellHorizontalAlignment.Right ? TextFormatFlags.Right : TextFormatFlags.Left));
            }
            else if (owner >= 0)
            {
                Rectangle run = e.CellBounds;
                for (int c = owner; c < column; c++) if (grid.Columns[c].Visible) run.X -= grid.Columns[c].Width;
                run.Width = 4000;
                CellData o = shown.Data(row, owner, false);
                DrawText(e, selected && owner == column ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor, shown.GetText(row, owner), o?.Font ?? e.CellStyle.Font,
                    selected && owner == column ? e.CellStyle.SelectionForeColor : o != null && !o.ForeColor.IsEmpty ? o.ForeColor : e.CellStyle.ForeColor, run, TextFormatFlags.Left);
            }
            else e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
            Rectangle b = e.CellBounds;
            if (d?.Border != null)
                using (var pen = new Pen(d.Border.Color.IsEmpty ? Color.Black : d.Border.Color, Math.Max(1, d.Border.Thickness)))
                {
                    if (d.Border.Left) e.Graphics.DrawLine(pen, b.Left, b.Top, b.Left, b.Bottom - 1);
                    if (d.Border.Top) e.Graphics.DrawLine(pen, b.Left, b.Top, b.Right - 1, b.Top);
                    if (d.Border.Right) e.Graphics.DrawLine(pen, b.Right - 1, b.Top, b.Right - 1, b.Bottom - 1);
                    if (d.Border.Bottom) e.Graphics.DrawLine(pen, b.Left, b.Bottom - 1, b.Right - 1, b.Bottom - 1);
                }
            if (!string.IsNullOrEmpty(d?.Note))
                e.Graphics.FillPolygon(Brushes.Red, new[] { new Point(b.Right - 7, b.Top), new Point(b.Right - 1, b.Top), new Point(b.Right - 1, b.Top + 6) });
            if (combo && b.Width > 24)
            {
                int x = b.Right - 10, y = b.Top + b.Height / 2 - 1;
                e.Graphics.FillPolygon(Brushes.DimGray, new[] { new Point(x - 4, y - 2), new Point(x + 4, y - 2), new Point(x, y + 3) });
            }
            e.Handled = true;
        }

        void DrawText(DataGridViewCellPaintingEventArgs e, Color back, string text, Font font, Color fore, Rectangle area, TextFormatFlags align)
        {
            var state = e.Graphics.Save();
            e.Graphics.SetClip(e.CellBounds);
            // A merged block hides its inner grid lines; a text running on keeps them.
            if ((align & TextFormatFlags.WordBreak) != 0)
                using (var brush = new SolidBrush(back)) e.Graphics.FillRectangle(brush, e.CellBounds);
            else
            {
                e.CellStyle.BackColor = back;
                e.PaintBackground(e.ClipBounds, false);
            }
            area.Inflate(-2, 0);
            TextRenderer.DrawText(e.Graphics, text, font, area, fore, align | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            e.Graphics.Restore(state);
        }

        /// <summary>The column whose text runs into this cell (itself when its own text runs on), or -1.</summary>
        int OverflowOwner(int row, int column, Font font)
        {
            string own = shown.GetText(row, column);
            if (own.Length > 0)
                return RunsOn(row, column) && column + 1 < grid.ColumnCount && shown.GetText(row, column + 1).Length == 0
                    && !spans.ContainsKey((row, column + 1)) && ColumnsWidth(column, column) < TextRenderer.MeasureText(own, font).Width + 4 ? column : -1;
            for (int c = column - 1; c >= 0 && c >= column - 30; c--)
            {
                if (spans.ContainsKey((row, c))) return -1;
                string text = shown.GetText(row, c);
                if (text.Length == 0) continue;
                return RunsOn(row, c) && TextRenderer.MeasureText(text, font).Width + 4 > ColumnsWidth(c, column - 1) ? c : -1;
            }
            return -1;
        }

        bool RunsOn(int row, int column)
        {
            CellData d = shown.Data(row, column, false);
            ICellType t = shown.TypeOf(row, column);
            object v = shown.GetValue(row, column);
            return (d == null || d.HAlign == CellHorizontalAlignment.General || d.HAlign == CellHorizontalAlignment.Left)
                && v is string && !(t is TextCellType tt && tt.WordWrap) && !(t is ComboBoxCellType) && !(t is CheckBoxCellType) && !(t is ButtonCellType);
        }

        int ColumnsWidth(int from, int to)
        {
            int w = 0;
            for (int c = from; c <= to; c++) if (grid.Columns[c].Visible) w += grid.Columns[c].Width;
            return w;
        }

        /// <summary>Shows the active sheet: its columns, rows, sizes and hidden parts, and the tabs.</summary>
        internal void ShowSheet()
        {
            if (grid == null) return;
            if (IsLayoutSuspended || !IsHandleCreated) { layoutDirty = true; return; }
            layoutDirty = false;
            SheetView sheet = ActiveSheet;
            if (grid.IsCurrentCellInEditMode) grid.EndEdit();
            quiet++;
            int top = shown == sheet ? grid.FirstDisplayedScrollingRowIndex : 0;
            try
            {
                shown = sheet;
                grid.RowCount = 0;
                if (sheet == null) { grid.ColumnCount = 0; RefreshTabs(); return; }
                int cols = sheet.ColumnCount;
                if (grid.ColumnCount != cols)
                {
                    grid.Columns.Clear();
                    for (int c = 0; c < cols; c++)
                        grid.Columns.Add(new DataGridViewTextBoxColumn { SortMode = DataGridViewColumnSortMode.NotSortable });
                }
                for (int c = 0; c < cols; c++)
                {
                    DataGridViewColumn gc = grid.Columns[c];
                    gc.HeaderText = SheetView.ColumnName(c);
                    gc.MinimumWidth = 2;
                    gc.Width = Math.Max(2, (int)sheet.ColumnList[c].Width);
                    gc.Visible = sheet.ColumnList[c].Visible;
                }
                grid.BackgroundColor = sheet.GrayAreaBackColor.IsEmpty ? SystemColors.Control : sheet.GrayAreaBackColor;
                grid.RowHeadersVisible = sheet.RowHeader.Visible;
                grid.ColumnHeadersVisible = sheet.ColumnHeader.Visible;
                // Only the horizontal grid line's type is used, to show all grid lines or none;
                // the vertical grid line and the line colors are ignored, unlike Spread, which
                // draws each kind with its own settings.
                grid.CellBorderStyle = sheet.HorizontalGridLine.Type == GridLineType.None ? DataGridViewCellBorderStyle.None : DataGridViewCellBorderStyle.Single;
                grid.RowCount = sheet.RowCount;
                spans.Clear();
                for (int r = 0; r < sheet.RowCount; r++)
                {
                    RowData rd = sheet.RowList[r];
                    DataGridViewRow gr = grid.Rows[r];
                    // A row from 5 pixels up to MinRowHeight is raised to MinRowHeight, whereas
                    // Spread shows a row at the height it was given.
                    if (rd.Height >= 0) gr.Height = rd.Height < 5 ? Math.Max(2, (int)rd.Height) : Math.Max(MinRowHeight, (int)rd.Height);
                    if (!rd.Visible) gr.Visible = false;
                    gr.HeaderCell.Value = (r + 1).ToString();
                    foreach (var p in rd.Cells)
                        if (p.Value.RowSpan > 1 || p.Value.ColumnSpan > 1)
                            for (int i = 0; i < p.Value.RowSpan; i++)
                                for (int j = 0; j < p.Value.ColumnSpan; j++)
                                    spans[(r + i, p.Key + j)] = (r, p.Key);
                }
                int ar = sheet.ActiveRowIndex, ac = sheet.ActiveColumnIndex;
                if (ar < grid.RowCount && ac < grid.ColumnCount && grid.Rows[ar].Visible && grid.Columns[ac].Visible)
                    grid.CurrentCell = grid[ac, ar];
                lastRow = ar; lastColumn = ac;
                if (top > 0 && top < grid.RowCount && grid.Rows[top].Visible) grid.FirstDisplayedScrollingRowIndex = top;
            }
            finally { quiet--; }
            RefreshTabs();
            grid.Invalidate();
        }

        internal void RefreshTabs()
        {
            if (tabs == null) return;
            tabs.Items.Clear();
            for (int i = 0; i < Sheets.Count; i++)
            {
                if (!Sheets[i].Visible) continue;
                int index = i;
                var b = new ToolStripButton(Sheets[i].SheetName) { Checked = i == ActiveSheetIndex };
                if (TabColors.TryGetValue(i, out Color c)) b.BackColor = c;
                b.Click += (s, e) =>
                {
                    var args = new SheetTabClickEventArgs(index);
                    SheetTabClick?.Invoke(this, args);
                    if (!args.Cancel) ActiveSheetIndex = index;
                };
                tabs.Items.Add(b);
            }
        }

        /// <summary>Selects a block of the shown sheet's cells (no rows: clears the selection).</summary>
        internal void OnSelection(SheetView sheet, int row, int column, int rowCount, int columnCount)
        {
            if (sheet != shown || grid == null) return;
            if (rowCount <= 0) { grid.ClearSelection(); return; }
            for (int r = Math.Max(0, row); r < Math.Min(grid.RowCount, row + rowCount); r++)
                for (int c = Math.Max(0, column); c < Math.Min(grid.ColumnCount, column + columnCount); c++)
                    grid[c, r].Selected = true;
        }

        internal void OnActiveCellMoved(SheetView sheet)
        {
            if (quiet > 0 || sheet != shown || grid == null) return;
            int r = sheet.ActiveRowIndex, c = sheet.ActiveColumnIndex;
            if (r >= grid.RowCount || c >= grid.ColumnCount || !grid.Rows[r].Visible || !grid.Columns[c].Visible) return;
            quiet++;
            // As in the spread, a new active cell does not scroll the view.
            int top = grid.FirstDisplayedScrollingRowIndex, left = grid.HorizontalScrollingOffset;
            try
            {
                grid.CurrentCell = grid[c, r];
                lastRow = r; lastColumn = c;
                if (top >= 0 && grid.FirstDisplayedScrollingRowIndex != top) grid.FirstDisplayedScrollingRowIndex = top;
                grid.HorizontalScrollingOffset = left;
            }
            catch (InvalidOperationException) { }
            finally { quiet--; }
        }

        internal void OnCellContentChanged(SheetView sheet, int row, int column)
        {
            if (sheet == shown && grid != null && grid.IsHandleCreated) grid.Invalidate();
        }

        internal void OnLayoutChanged(SheetView sheet)
        {
            if (sheet != shown) return;
            if (layoutDirty) return;
            layoutDirty = true;
            if (IsHandleCreated && !IsLayoutSuspended) BeginInvoke((Action)(() => { if (layoutDirty) ShowSheet(); }));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The grid picks its first cell when it is first shown; the sheet's active cell is put back after.
            quiet++;
            if (layoutDirty || shown != ActiveSheet) ShowSheet();
            BeginInvoke((Action)(() => { quiet--; if (shown != null) OnActiveCellMoved(shown); }));
        }
    }
}

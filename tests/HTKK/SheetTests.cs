using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using HTKK;
using Xunit;

namespace Tests.HTKK
{
    // The declaration window's sheet jobs on the declaration HTKK ships (01/TEST, menu T1, with its
    // appendix PL-TEST), opened from the main window and the period screen in a copy of the data.
    public class SheetTests : HtkkInstall
    {
        public SheetTests()
            : base(("B_6", "Header/tenCQTCapCuc", "Cục Thuế TP Hà Nội"))
        {
        }

        // Opens the T1 declaration for 05/2024 from the main window, runs body in it, then closes it
        // (not saving) and the main window; an exception of body is thrown here, and so is the
        // window's not opening.
        static void InDeclaration(Action<frmWinToKhai, FpSpread> body)
        {
            Exception failure = null;
            bool opened = false;
            using (frmHTKKSystems main = MainWindow())
            {
                OpenDeclaration(Period(main), tk =>
                {
                    opened = true;
                    try { body(tk, Find<FpSpread>(tk, "winFpSpread")); }
                    catch (Exception ex) { failure = ex; }
                    Answer("btnNo", tk.Close);
                });
                main.Close();
            }
            Assert.True(opened, "the declaration window did not open");
            if (failure != null) throw new Exception(failure.Message, failure);
        }

        static void Click(frmWinToKhai tk, string handler) =>
            typeof(frmWinToKhai).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tk, new object[] { tk, EventArgs.Empty });

        // Nhập lại (cmdClear), answered Có: the typed amount, name and table row are gone, the
        // sheet keeps its rows and columns (the end strip stays where it was) and the total
        // still adds up what is typed after.
        [Fact]
        public void Clear_EmptiesTheInputs_AndKeepsTheSheetsSize()
        {
            InDeclaration((tk, spread) =>
            {
                SheetView sv = spread.Sheets[0];
                int rows = sv.RowCount, columns = sv.ColumnCount;
                sv.Cells[1, 2].Text = "1000";
                sv.Cells[6, 1].Text = "Hàng A";
                sv.Cells[6, 2].Text = "250";
                Assert.Equal("1.250", sv.Cells[4, 2].Text);

                Assert.Contains("xóa dữ liệu", Answer("btnYes", () => Click(tk, "cmdClear_Click")));
                Assert.Equal((rows, columns), (sv.RowCount, sv.ColumnCount));
                Assert.Equal(new[] { "0", "", "0", "0" }, new[] { sv.Cells[1, 2].Text, sv.Cells[6, 1].Text, sv.Cells[6, 2].Text, sv.Cells[4, 2].Text });
                Assert.Equal(1F, sv.Columns[columns - 1].Width);
                Assert.Equal(1F, sv.Rows[rows - 1].Height);
                sv.Cells[6, 2].Text = "40";
                Assert.Equal("40", sv.Cells[4, 2].Text);
            });
        }

        static void Key(FpSpread spread, Keys keys)
        {
            var msg = new Message();
            typeof(Control).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(spread, new object[] { msg, keys });
        }

        static string[] Shown(FpSpread spread)
        {
            DataGridView grid = spread.Controls.OfType<DataGridView>().Single();
            return Enumerable.Range(0, grid.RowCount).SelectMany(r => Enumerable.Range(0, grid.ColumnCount).Select(c => Convert.ToString(grid[c, r].FormattedValue))).Where(t => t != "").ToArray();
        }

        // Ctrl+PgUp / Ctrl+PgDn (the keys frmWinToKhai maps to the next and previous sheet) pass over
        // the hidden appendix and header; "Thêm phụ lục" adds the appendix, shows it with its cells,
        // and the keys then move between the two sheets; Xóa on the appendix removes only it.
        [Fact]
        public void SheetKeysSkipHiddenSheets_AndAnAppendixIsAddedShownAndDeleted()
        {
            InDeclaration((tk, spread) =>
            {
                Assert.False(spread.Sheets[1].Visible);
                Key(spread, Keys.Control | Keys.PageUp);
                Assert.Equal(0, spread.ActiveSheetIndex);

                Find<Button>(tk, "btnThemPhuLuc").PerformClick();
                Form pick = tk.panelChild.Controls.OfType<Form>().Single();
                Find<CheckedListBox>(pick, "lstPhuLuc").SetItemChecked(0, true);
                Find<Button>(pick, "btnDongY").PerformClick();
                Application.DoEvents();
                Assert.Equal(1, spread.ActiveSheetIndex);
                Assert.Contains(spread.Sheets[1].Cells[0, 0].Text, Shown(spread));

                Key(spread, Keys.Control | Keys.PageDown);
                Assert.Equal(0, spread.ActiveSheetIndex);
                Key(spread, Keys.Control | Keys.PageUp);
                Assert.Equal(1, spread.ActiveSheetIndex);
                Key(spread, Keys.Control | Keys.PageUp);
                Assert.Equal(1, spread.ActiveSheetIndex);

                // Xóa on the appendix asks (0032) and, answered Có, removes it alone.
                Assert.Contains("phụ lục", Answer("btnYes", () => Click(tk, "cmdDelete_Click")));
                Assert.Equal(0, spread.ActiveSheetIndex);
                Assert.False(spread.Sheets[1].Visible);
                Assert.Null(WinSettings.ToKhaiInfo.SheetInfos[1]);
                Assert.True(tk.Visible);
            });
        }

        // A table of two rows (F5), saved and opened again: fpSpViewDisplayTemplate adds the second
        // row back and the total stands under it; [24] adds it.
        [Fact]
        public void ASavedTableOfTwoRows_OpensWithTheFooterBelowIt()
        {
            InDeclaration((tk, spread) =>
            {
                SheetView sv = spread.Sheets[0];
                F5(tk, sv, 1);
                sv.Cells[6, 1].Text = "Hàng A"; sv.Cells[6, 2].Text = "250";
                sv.Cells[7, 1].Text = "Hàng B"; sv.Cells[7, 2].Text = "100";
                Assert.Equal("350", sv.Cells[8, 2].Text);
                Answer("btnYes", () => Click(tk, "cmdSave_Click"));
            });
            InDeclaration((tk, spread) =>
            {
                SheetView sv = spread.Sheets[0];
                Assert.Equal(new[] { "Hàng A", "250", "Hàng B", "100", "350", "350" },
                    new[] { sv.Cells[6, 1].Text, sv.Cells[6, 2].Text, sv.Cells[7, 1].Text, sv.Cells[7, 2].Text, sv.Cells[8, 2].Text, sv.Cells[4, 2].Text });
            });
        }

        // F5 on the table's first row, count times, as frmWinToKhai.ProcessCmdKey takes it.
        static void F5(frmWinToKhai tk, SheetView sv, int count)
        {
            for (int i = 0; i < count; i++)
            {
                sv.SetActiveCell(6, 1);
                typeof(frmWinToKhai).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tk, new object[] { new Message(), Keys.F5 });
            }
            sv.SetActiveCell(0, 0);
        }

        // The search bar (pnTimKiem) shows only for menus 57 and G2 (and sheets 1-3 of 33/57/B9), so
        // not on 01/TEST. Its button searches the first field's column (D) from row 22 down: a hit
        // becomes the active cell and its row is selected; the next search from below the hit
        // finds nothing, asks (0459) and, answered Có, starts again from the top and finds it
        // again; an empty text is refused (0160).
        [Fact]
        public void Search_FindsAndMarksTheCell_ThenStartsAgainFromTheTop()
        {
            InDeclaration((tk, spread) =>
            {
                Assert.False(Find<Panel>(tk, "pnTimKiem").Visible);
                SheetView sv = spread.Sheets[0];
                F5(tk, sv, 17);
                sv.Cells[22, 3].Text = "Nguyễn Văn An";
                Application.DoEvents();
                var text = Find<TextBox>(tk, "txtTimKiem");
                DataGridView grid = spread.Controls.OfType<DataGridView>().Single();

                text.Text = "văn an";
                Assert.Equal("", Answer("btnYes", () => Click(tk, "btnTimKiem_Click")));
                Assert.Equal(22, sv.ActiveRowIndex);
                Assert.Equal(new[] { 0, 1, 2 }, grid.SelectedCells.Cast<DataGridViewCell>().Where(c => c.RowIndex == 22).Select(c => c.ColumnIndex).OrderBy(c => c));

                sv.SetActiveCell(0, 0);
                Assert.Contains("cuối", Answer("btnYes", () => Click(tk, "btnTimKiem_Click")));
                Assert.Equal(22, sv.ActiveRowIndex);

                text.Text = "";
                Assert.Contains("chưa nhập", Answer("btnYes", () => Click(tk, "btnTimKiem_Click")));
            });
        }

        // F6 removes the table's active row while a cell of it is being edited: the first row (its
        // name edited), then the last (its STT); the rows below move up, and the total and [24]
        // add up the rows left.
        [Fact]
        public void F6_RemovesTheActiveRow_AndTheTotalsAddUpTheRowsLeft()
        {
            string[] afterFirst = null, afterLast = null;
            InDeclaration((tk, spread) =>
            {
                SheetView sv = spread.Sheets[0];
                F5(tk, sv, 2);
                sv.Cells[1, 2].Text = "1000";
                sv.Cells[6, 1].Text = "Hàng A"; sv.Cells[6, 2].Text = "250";
                sv.Cells[7, 1].Text = "Hàng B"; sv.Cells[7, 2].Text = "100";
                sv.Cells[8, 1].Text = "Hàng C"; sv.Cells[8, 2].Text = "75";
                DataGridView grid = spread.Controls.OfType<DataGridView>().Single();
                // Rows 7-8 (STT, name, amount), then the amounts of row 9 and of [24] (row 5).
                string[] F6(int row, int column, string typed)
                {
                    sv.SetActiveCell(row, column);
                    grid.Focus();
                    Assert.True(grid.IsCurrentCellInEditMode || grid.BeginEdit(true));
                    grid.EditingControl.Text = typed;
                    typeof(frmWinToKhai).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tk, new object[] { new Message(), Keys.F6 });
                    Application.DoEvents();
                    return Enumerable.Range(6, 2).SelectMany(r => new[] { sv.Cells[r, 0].Text, sv.Cells[r, 1].Text, sv.Cells[r, 2].Text })
                        .Concat(new[] { sv.Cells[8, 2].Text, sv.Cells[4, 2].Text }).ToArray();
                }
                afterFirst = F6(6, 1, "Hàng X");
                afterLast = F6(7, 0, "2");
            });
            Assert.Equal(new[] { "1", "Hàng B", "100", "2", "Hàng C", "75", "175", "1.175" }, afterFirst);
            Assert.Equal(new[] { "1", "Hàng B", "100", "", "Tổng cộng bảng kê", "100", "", "1.100" }, afterLast);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using HTKK;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using TAX.HTKK.Utilities.Control;
using Xunit;

namespace Tests.HTKK
{
    // The Excel imports of the declaration window, on the declaration 01/TEST that HTKK ships
    // (copied with its folder layout into a folder of its own): a schedule added to or put in
    // place of the table (Tải bảng kê), the declaration read from a filled-in copy of its template
    // (Tải tờ khai).
    public class ExcelImportTests : HtkkInstall
    {
        // The texts of the program's messages, in the order they were shown (each answered at once).
        readonly List<string> shown = new List<string>();

        public ExcelImportTests()
            : base(("B_3", "Header/tenNNT", "Công ty Thử Nghiệm"), ("B_6", "Header/tenCQTCapCuc", "Cục Thuế TP Hà Nội"))
        {
        }

        // The text of the program's message id.
        string Msg(string id) => Messages()[id];

        // A workbook of one sheet with the given rows from row 1 (numbers stay numbers).
        string Workbook(string name, params object[][] rows)
        {
            var book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("BK");
            for (int r = 0; r < rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                {
                    if (rows[r][c] is double d) row.CreateCell(c).SetCellValue(d);
                    else if (rows[r][c] != null) row.CreateCell(c).SetCellValue((string)rows[r][c]);
                }
            }
            string file = Path.Combine(root, name);
            using (var fs = File.Create(file)) book.Write(fs);
            return file;
        }

        // Answers every message the program shows with its first button, noting its text.
        Timer Answering()
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                frmMessage msg = Application.OpenForms.OfType<frmMessage>().FirstOrDefault(m => m.Visible);
                if (msg == null) return;
                shown.Add(msg.Controls["lblMessage"].Text);
                ((Button)msg.Controls["btnYes"]).PerformClick();
            };
            timer.Start();
            return timer;
        }

        // Opens T1 for 05/2024 from the main window as a user does, runs act in the declaration
        // window and closes it without saving.
        void InDeclaration(Action<frmWinToKhai, SheetView> act)
        {
            using (frmHTKKSystems main = MainWindow())
            {
                Exception failed = null;
                OpenDeclaration(Period(main), tk =>
                {
                    Timer answer = Answering();
                    try { act(tk, Find<FpSpread>(tk, "winFpSpread").Sheets[0]); }
                    catch (Exception ex) { failed = ex; }
                    finally
                    {
                        answer.Stop();
                        Answer("btnNo", tk.Close);
                    }
                });
                main.Close();
                if (failed != null) throw new Exception("in the declaration window", failed);
            }
        }

        // Tải bảng kê: the window it opens in the declaration, the file and the choice typed in,
        // Tải dữ liệu.
        static void LoadSchedule(frmWinToKhai tk, string file, bool append)
        {
            Button button = Find<Button>(tk, "btnTaiBangKe");
            Assert.True(button.Visible);
            button.PerformClick();
            frmWinHTKKOpenFile open = tk.panelChild.Controls.OfType<frmWinHTKKOpenFile>().Single();
            Find<TextBox>(open, "txtFileNameLoading").Text = file;
            Find<RadioButton>(open, append ? "rdThemDuLieu" : "rdThemXoaDuLieuDaCo").Checked = true;
            Find<Button>(open, "btnTaiDuLieu").PerformClick();
        }

        // The rows of the table of 01-TEST (from row 6: A stt, B name, C amount), then its total.
        static string[] Table(SheetView sv)
        {
            var rows = new List<string>();
            int r = 6;
            for (; sv.Cells[r, 0].Text != ""; r++)
                rows.Add(sv.Cells[r, 0].Text + "|" + sv.Cells[r, 1].Text + "|" + sv.Cells[r, 2].Text);
            rows.Add(sv.Cells[r, 2].Text);
            return rows.ToArray();
        }

        // A schedule (header row, then rows until the first empty name) is added below the row the
        // user typed, or replaces the rows; the rows are numbered again and the totals follow.
        [Fact]
        public void ASchedule_IsAppendedToOrReplacesTheTableRows()
        {
            string file = Workbook("bangke.xls",
                new object[] { "STT", "Tên hàng hoá, dịch vụ", "Số tiền" },
                new object[] { 1d, "Hàng A", 100d },
                new object[] { 2d, "Hàng B", 250d },
                new object[] { null, null, null },
                new object[] { 9d, "Ngoài bảng kê", 1000d });
            string[] appended = null, replaced = null;
            int footerRow = 0;
            InDeclaration((tk, sv) =>
            {
                sv.Cells[6, 1].Text = "Hàng X";
                sv.Cells[6, 2].Text = "50";
                LoadSchedule(tk, file, true);
                appended = Table(sv);
                LoadSchedule(tk, file, false);
                replaced = Table(sv);
                // where the total is kept for saving: below the two rows
                footerRow = WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].Footer.StaticCells[0].CellTemplate.RowIndex;
            });
            Assert.Empty(shown);
            Assert.Equal(new[] { "1|Hàng X|50", "2|Hàng A|100", "3|Hàng B|250", "400" }, appended);
            Assert.Equal(new[] { "1|Hàng A|100", "2|Hàng B|250", "350" }, replaced);
            Assert.Equal(9, footerRow);
        }

        // No file, a file that is no workbook, and an amount with a decimal separator (the amount
        // column takes whole numbers) are refused with the program's message; the table keeps
        // its rows.
        [Fact]
        public void AWrongSchedule_IsRefusedWithTheProgramsMessage_AndTheTableStays()
        {
            string text = Path.Combine(root, "bangke.xls");
            File.WriteAllText(text, "STT;Tên;Số tiền");
            string decimals = Workbook("thapphan.xls",
                new object[] { "STT", "Tên hàng hoá, dịch vụ", "Số tiền" },
                new object[] { 1d, "Hàng A", 100d },
                new object[] { 2d, "Hàng B", "12,5" });
            var tables = new List<string[]>();
            InDeclaration((tk, sv) =>
            {
                sv.Cells[6, 1].Text = "Hàng X";
                sv.Cells[6, 2].Text = "50";
                foreach (string file in new[] { "", text, decimals })
                {
                    LoadSchedule(tk, file, false);
                    tables.Add(Table(sv));
                }
            });
            Assert.Equal(new[] { Msg("0023"), Msg("0105"), "Dữ liệu bảng kê không đúng định dạng tại cell C3" }, shown);
            Assert.All(tables, t => Assert.Equal(new[] { "1|Hàng X|50", "50" }, t));
        }

        // The declaration filled in a copy of its own template (the table's rows end at the row
        // marked "aa" in column B): Tải tờ khai shows its values in the cells, with the totals.
        [Fact]
        public void ADeclarationFilledInItsExcelTemplate_LoadsIntoTheCells()
        {
            HSSFWorkbook book;
            using (var fs = File.OpenRead(Path.Combine(root, "InterfaceTemplates", "Excel", "TEST_201.xls")))
                book = new HSSFWorkbook(fs);
            ISheet sheet = book.GetSheetAt(0);
            sheet.ShiftRows(7, sheet.LastRowNum, 2);
            sheet.GetRow(1).GetCell(2).SetCellValue(1000d);
            sheet.GetRow(3).CreateCell(2).SetCellValue("x");
            sheet.GetRow(6).CreateCell(1).SetCellValue("Hàng A");
            sheet.GetRow(6).GetCell(2).SetCellValue(100d);
            IRow second = sheet.CreateRow(7);
            second.CreateCell(0).SetCellValue(2d);
            second.CreateCell(1).SetCellValue("Hàng B");
            second.CreateCell(2).SetCellValue(250d);
            sheet.CreateRow(8).CreateCell(1).SetCellValue("aa");
            book.GetSheetAt(1).GetRow(1).GetCell(2).SetCellValue(70d);
            // an original declaration: its supplementary sheet stays hidden
            book.SetSheetHidden(book.GetSheetIndex("KHBS"), true);
            string file = Path.Combine(root, "tokhai.xls");
            using (var fs = File.Create(file)) book.Write(fs);

            string[] table = null, cells = null;
            InDeclaration((tk, sv) =>
            {
                Timer choosing = Suite.Choosing(file);
                Find<Button>(tk, "cmdLoadToKhai").PerformClick();
                choosing.Stop();
                // (the window builds its sheets again from the template)
                sv = Find<FpSpread>(tk, "winFpSpread").Sheets[0];
                SheetView appendix = Find<FpSpread>(tk, "winFpSpread").Sheets[1];
                table = Table(sv);
                cells = new[] { sv.Cells[1, 2].Text, Convert.ToString(sv.Cells[3, 2].Value), sv.Cells[4, 2].Text, appendix.Visible + " " + appendix.Cells[1, 2].Text };
            });
            Assert.Equal(new[] { Msg("0432") }, shown);
            Assert.Equal(new[] { "1|Hàng A|100", "2|Hàng B|250", "350" }, table);
            Assert.Equal(new[] { "1.000", "True", "1.350", "True 70" }, cells);
        }

        // A file another program holds open is refused with the program's message; a file that is
        // no workbook is passed over; the declaration stays as typed.
        [Fact]
        public void ALockedOrNonExcelDeclarationFile_LeavesTheDeclarationAsItWas()
        {
            string file = Path.Combine(root, "tokhai.xls");
            File.Copy(Path.Combine(root, "InterfaceTemplates", "Excel", "TEST_201.xls"), file);
            string text = Path.Combine(root, "tokhai.txt");
            File.WriteAllText(text, "[21];1000");
            var values = new List<string>();
            InDeclaration((tk, sv) =>
            {
                sv.Cells[1, 2].Text = "500";
                using (File.Open(file, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    Timer choosing = Suite.Choosing(file);
                    Find<Button>(tk, "cmdLoadToKhai").PerformClick();
                    choosing.Stop();
                }
                values.Add(sv.Cells[1, 2].Text);
                Timer choosingText = Suite.Choosing(text);
                Find<Button>(tk, "cmdLoadToKhai").PerformClick();
                choosingText.Stop();
                values.Add(sv.Cells[1, 2].Text);
            });
            Assert.Equal(new[] { Msg("0105") }, shown);
            Assert.Equal(new[] { "500", "500" }, values);
        }
    }
}

using System.Xml;
using FarPoint.Win.Spread;
using HTKK;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Xunit;

namespace Tests.HTKK
{
    // Cell ids ("AA_36": column letters and a 1-based row) and the values the template writes
    // into the grid by control type.
    public class CellValueTests
    {
        /// <summary>
        /// Letters count from A = 0, so AA is 26. Rows are 1-based in the id, so 36 is grid row 35.
        /// </summary>
        [Theory]
        [InlineData("AA_36", 35, 26)]
        public void A_cell_id_names_its_column_letters_and_row(string cellId, int row, int col)
        {
            SheetView view = new SheetView();
            // The grid must reach row 35 and column 26, or the write has no cell to land in.
            view.RowCount = 40;
            view.ColumnCount = 60;

            WinSpreadProcess.WinSetValue(view, cellId, "x");

            Assert.Equal("x", view.Cells[row, col].Text);
        }

        [Theory]
        [InlineData("14", "2024-03-05", "05/03/2024")]
        [InlineData("14", "5/3/2024", "05/03/2024")]
        [InlineData("14", "ngày sai", "ngày sai")]
        [InlineData("2", "x", "True")]
        [InlineData("2", "0", "False")]
        public void Template_values_are_written_in_the_format_of_their_control_type(string controltype, string value, string shown)
        {
            SheetView view = new SheetView();
            view.RowCount = 5;
            view.ColumnCount = 5;

            // Row and column are 1-based here: (2, 3) lands in Cells[1, 2].
            WinSpreadProcess.fpSpBindDataCell(view, 2, 3, controltype, value);

            // Typed values are compared by Value; Text covers cells where no Value is set.
            Assert.Equal(shown, view.Cells[1, 2].Value?.ToString() ?? view.Cells[1, 2].Text);
        }

        [Theory]
        [InlineData("1.234,5", 1234.5)]
        [InlineData("1234.5", 1234.5)]
        [InlineData("1,234.5", 1234.5)]
        [InlineData("", null)]
        public void Amounts_are_read_with_either_decimal_point(string value, double? stored)
        {
            SheetView view = new SheetView();
            view.RowCount = 5;
            view.ColumnCount = 5;

            WinSpreadProcess.fpSpBindDataCell(view, 1, 1, "33", value);

            Assert.Equal(stored, (double?)(view.Cells[0, 0].Value as double?));
        }

        [Fact]
        public void A_schedule_amount_whose_fraction_starts_with_zero_is_not_cut()
        {
            SheetView schedule = new SheetView();
            schedule.RowCount = 5;
            schedule.ColumnCount = 5;
            // 1.05 has a fraction that starts with a zero digit.
            schedule.Cells[1, 2].Value = 1.05;
            XmlDocument doc = new XmlDocument();
            // CellBangKe C_2 reads the schedule's Cells[1, 2], where 1.05 sits.
            doc.LoadXml("<Cell CellID='C_10' CellBangKe='C_2' Path='soTien' Value='0' Controltype='16'/>");
            HTKKCMCRowInfo row = new HTKKCMCRowInfo();
            row.Cells.Add(new HTKKCMCTableCellInfo(doc.DocumentElement));
            string status = "";

            string value = WinSpreadProcess.GetValueAndFormat(schedule, row, 1, 0, ref status);

            // The amount column takes whole numbers, so the fraction is reported, not dropped.
            Assert.Equal("1.05", value);
            Assert.NotEqual("", status);
        }

        [Fact]
        public void A_quarter_names_its_saved_file()
        {
            HTKKPeriodInfo period = new HTKKPeriodInfo { KieuKy = "Q", Quy = "2", Nam = "2024", VersionXML = "2.0.1", menuID = "T1" };

            // Q plus the quarter padded to two digits, the year, then the version without dots:
            // 2.0.1 gives 201.
            Assert.Equal("Q022024_201", WinFnProcess.GetDataFileNameExtend(period));
        }
    }
}

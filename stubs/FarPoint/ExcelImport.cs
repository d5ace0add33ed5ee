// Stands in for the Excel import of the FarPoint Spread grid control (FpSpread.OpenExcel): builds the
// spread's sheets from a workbook read by NPOI, keeping the workbook itself as the store of values
// and formulas.
using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Spread.CellType;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace FarPoint.Win.Spread
{
    internal static class ExcelImport
    {
        public static void Load(FpSpread spread, IWorkbook book, bool dataOnly)
        {
            var sheets = new List<SheetView>();
            for (int i = 0; i < book.NumberOfSheets; i++)
            {
                ISheet ns = book.GetSheetAt(i);
                var sv = new SheetView(book, ns);
                sv.Visible = !book.IsSheetHidden(i) && !book.IsSheetVeryHidden(i);
                int lastCol = 0;
                for (int r = 0; r <= ns.LastRowNum; r++)
                {
                    IRow row = ns.GetRow(r);
                    if (row != null && row.LastCellNum > lastCol) lastCol = row.LastCellNum;
                }
                sv.RowCount = Math.Max(ns.LastRowNum + 1, 1);
                sv.ColumnCount = Math.Max(lastCol, 1);
                if (!dataOnly)
                    for (int c = 0; c < sv.ColumnCount; c++)
                    {
                        sv.ColumnList[c].Width = (float)ns.GetColumnWidthInPixels(c);
                        sv.ColumnList[c].Visible = !ns.IsColumnHidden(c);
                    }
                for (int r = 0; r <= ns.LastRowNum; r++)
                {
                    IRow row = ns.GetRow(r);
                    if (row == null) continue;
                    RowData rd = sv.RowList[r];
                    if (!dataOnly)
                    {
                        rd.Height = row.HeightInPoints * 96f / 72f;
                        rd.Visible = !row.ZeroHeight;
                    }
                    foreach (ICell cell in row.Cells)
                    {
                        object value = null;
                        switch (cell.CellType)
                        {
                            case NPOI.SS.UserModel.CellType.Numeric: value = cell.NumericCellValue; break;
                            case NPOI.SS.UserModel.CellType.String: value = cell.StringCellValue; break;
                            case NPOI.SS.UserModel.CellType.Boolean: value = cell.BooleanCellValue; break;
                        }
                        bool styled = !dataOnly && cell.CellStyle != null;
                        if (value == null && cell.CellType != NPOI.SS.UserModel.CellType.Formula && !styled) continue;
                        var d = new CellData { Value = value };
                        rd.Cells[cell.ColumnIndex] = d;
                        if (!styled) continue;
                        ICellStyle st = cell.CellStyle;
                        d.Locked = ns.Protect && st.IsLocked;
                        d.Format = st.DataFormat == 0 ? null : st.GetDataFormatString();
                        if (st.FillPattern == FillPattern.SolidForeground)
                            d.BackColor = ColorOf(book, st.FillForegroundColor);
                        IFont font = st.GetFont(book);
                        if (font != null && (font.IsBold || font.IsItalic))
                            d.Font = new Font(font.FontName, (float)font.FontHeightInPoints,
                                (font.IsBold ? FontStyle.Bold : 0) | (font.IsItalic ? FontStyle.Italic : 0));
                        d.HAlign = st.Alignment == HorizontalAlignment.Center || st.Alignment == HorizontalAlignment.CenterSelection ? CellHorizontalAlignment.Center
                            : st.Alignment == HorizontalAlignment.Right ? CellHorizontalAlignment.Right
                            : st.Alignment == HorizontalAlignment.Left ? CellHorizontalAlignment.Left : CellHorizontalAlignment.General;
                    }
                }
                if (!dataOnly)
                    for (int m = 0; m < ns.NumMergedRegions; m++)
                    {
                        var region = ns.GetMergedRegion(m);
                        CellData d = sv.Data(region.FirstRow, region.FirstColumn, true);
                        d.RowSpan = region.LastRow - region.FirstRow + 1;
                        d.ColumnSpan = region.LastColumn - region.FirstColumn + 1;
                    }
                sheets.Add(sv);
            }
            spread.Replace(book, sheets, book.ActiveSheetIndex);
        }

        static Color ColorOf(IWorkbook book, short index)
        {
            if (book is HSSFWorkbook hb)
            {
                var c = hb.GetCustomPalette().GetColor(index);
                if (c != null) { byte[] t = c.RGB; return Color.FromArgb(t[0], t[1], t[2]); }
            }
            return Color.Empty;
        }
    }
}

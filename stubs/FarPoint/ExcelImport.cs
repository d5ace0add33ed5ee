// Stands in for the Excel import of the FarPoint Spread grid control (FpSpread.OpenExcel): builds the
// spread's sheets from a workbook read by NPOI, keeping the workbook itself as the store of values
// and formulas.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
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
            var styles = new Dictionary<short, CellData>();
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
                        // Cells of one Excel style share its cell type, border and font.
                        if (!styles.TryGetValue(st.Index, out CellData look)) styles[st.Index] = look = Look(book, st);
                        d.Locked = look.Locked;
                        d.CellType = look.CellType;
                        d.Border = look.Border;
                        d.BackColor = look.BackColor;
                        d.Font = look.Font;
                        d.HAlign = look.HAlign;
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

        /// <summary>What an Excel cell style gives its cells: lock, number format, border, fill, font and alignment.</summary>
        static CellData Look(IWorkbook book, ICellStyle st)
        {
            // The template marks its input cells unlocked (Format Cells, Protection).
            var d = new CellData { Locked = st.IsLocked, CellType = TypeOf(st), Border = BorderOf(book, st) };
            if (st.FillPattern == FillPattern.SolidForeground)
                d.BackColor = ColorOf(book, st.FillForegroundColor);
            IFont font = st.GetFont(book);
            // Only a bold or italic font is carried over and other fonts fall back to the grid's
            // font, unlike Spread's import, which keeps each cell's font.
            if (font != null && (font.IsBold || font.IsItalic))
                d.Font = new Font(font.FontName, (float)font.FontHeightInPoints,
                    (font.IsBold ? FontStyle.Bold : 0) | (font.IsItalic ? FontStyle.Italic : 0));
            d.HAlign = st.Alignment == HorizontalAlignment.Center || st.Alignment == HorizontalAlignment.CenterSelection ? CellHorizontalAlignment.Center
                : st.Alignment == HorizontalAlignment.Right ? CellHorizontalAlignment.Right
                : st.Alignment == HorizontalAlignment.Left ? CellHorizontalAlignment.Left : CellHorizontalAlignment.General;
            return d;
        }

        /// <summary>A general cell type carrying the Excel number or date format; null for "General".</summary>
        static ICellType TypeOf(ICellStyle st)
        {
            string format = st.GetDataFormatString();
            if (st.DataFormat == 0 || string.IsNullOrEmpty(format) || format == "General") return null;
            var type = new GeneralCellType { FormatString = format };
            if (DateUtil.IsADateFormat(st.DataFormat, format))
                type.DateTimeFormat = System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat;
            else if (format != "@")
            {
                string first = format.Split(';')[0];
                int dot = first.IndexOf('.');
                var nfi = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
                nfi.NumberDecimalDigits = dot < 0 ? 0 : first.Substring(dot + 1).TakeWhile(ch => ch == '0' || ch == '#').Count();
                type.NumberFormat = nfi;
            }
            return type;
        }

        static FarPoint.Win.ComplexBorder BorderOf(IWorkbook book, ICellStyle st)
        {
            if (st.BorderLeft == BorderStyle.None && st.BorderTop == BorderStyle.None && st.BorderRight == BorderStyle.None && st.BorderBottom == BorderStyle.None)
                return null;
            FarPoint.Win.ComplexBorderSide Side(BorderStyle b, short color)
                => new FarPoint.Win.ComplexBorderSide(b == BorderStyle.None ? Color.Empty : ColorOf(book, color), b == BorderStyle.None ? 0 : b == BorderStyle.Medium || b == BorderStyle.Thick ? 2 : 1);
            return new FarPoint.Win.ComplexBorder(Side(st.BorderLeft, st.LeftBorderColor), Side(st.BorderTop, st.TopBorderColor),
                Side(st.BorderRight, st.RightBorderColor), Side(st.BorderBottom, st.BottomBorderColor));
        }

        static Color ColorOf(IWorkbook book, short index)
        {
            // Colors are read only from the palette of an .xls (HSSF) workbook, so in an .xlsx
            // workbook fills and borders get Color.Empty here, while Spread's own Excel import
            // keeps those colors.
            if (book is HSSFWorkbook hb)
            {
                var c = hb.GetCustomPalette().GetColor(index);
                if (c != null) { byte[] t = c.RGB; return Color.FromArgb(t[0], t[1], t[2]); }
            }
            return Color.Empty;
        }
    }
}

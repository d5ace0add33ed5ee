// Stands in for the printing of the FarPoint Spread grid control (GetOwnerPrintPageCount,
// OwnerPrintDraw, page breaks): plain pages of the visible rows and columns, cell texts in grid
// lines, cut where the rows no longer fit or a row page break is set.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace FarPoint.Win.Spread
{
    internal class PrintPage
    {
        public int First, Last;
    }

    internal static class SpreadPrinter
    {
        /// <summary>Visible rows that hold something, split into pages that fit the rectangle's height.</summary>
        public static List<PrintPage> Pages(SheetView sheet, Rectangle rect)
        {
            var pages = new List<PrintPage>();
            int end = sheet.NonEmptyRowCount;
            PrintPage page = null;
            float used = 0;
            for (int r = 0; r < end; r++)
            {
                RowData rd = sheet.RowList[r];
                if (!rd.Visible) continue;
                float h = new Row(sheet, r).Height;
                if (page == null || used + h > rect.Height || (rd.PageBreak && page.First != r))
                {
                    page = new PrintPage { First = r, Last = r };
                    pages.Add(page);
                    used = 0;
                }
                page.Last = r;
                used += h;
            }
            if (pages.Count == 0) pages.Add(new PrintPage { First = 0, Last = -1 });
            return pages;
        }

        /// <summary>Draws page pageNumber (from 1) of the sheet into the rectangle, shrunk to its width.</summary>
        public static void Draw(Graphics g, Rectangle rect, SheetView sheet, int pageNumber)
        {
            List<PrintPage> pages = Pages(sheet, rect);
            if (pageNumber < 1 || pageNumber > pages.Count) return;
            PrintPage page = pages[pageNumber - 1];
            int columns = Math.Min(sheet.ColumnCount, Math.Max(1, sheet.NonEmptyColumnCount));
            var visible = Enumerable.Range(0, columns).Where(c => sheet.ColumnList[c].Visible).ToList();
            float total = visible.Sum(c => sheet.ColumnList[c].Width);
            float scale = total > rect.Width ? rect.Width / total : 1f;
            bool grid = sheet.HorizontalGridLine.Type != GridLineType.None;
            using (var font = new Font("Times New Roman", 8f * Math.Max(scale, 0.6f)))
            using (var pen = new Pen(Color.Gray, 0.5f))
            using (var border = new Pen(Color.Black, 1f))
            {
                float y = rect.Top;
                for (int r = page.First; r <= page.Last; r++)
                {
                    if (!sheet.RowList[r].Visible) continue;
                    float h = new Row(sheet, r).Height;
                    float x = rect.Left;
                    foreach (int c in visible)
                    {
                        float w = sheet.ColumnList[c].Width * scale;
                        CellData d = sheet.Data(r, c, false);
                        string text = sheet.GetText(r, c);
                        var box = new RectangleF(x, y, w, h);
                        if (d != null && (d.ColumnSpan > 1 || d.RowSpan > 1))
                            box.Width = visible.Where(k => k >= c && k < c + d.ColumnSpan).Sum(k => sheet.ColumnList[k].Width * scale);
                        if (text.Length > 0)
                        {
                            bool number = !(sheet.GetValue(r, c) is string) && sheet.GetValue(r, c) != null;
                            var format = new StringFormat
                            {
                                LineAlignment = StringAlignment.Center,
                                Alignment = d?.HAlign == CellHorizontalAlignment.Center ? StringAlignment.Center
                                    : d?.HAlign == CellHorizontalAlignment.Right || (d?.HAlign != CellHorizontalAlignment.Left && number) ? StringAlignment.Far : StringAlignment.Near,
                            };
                            g.DrawString(text, font, Brushes.Black, RectangleF.Inflate(box, -2, 0), format);
                            if (grid) g.DrawRectangle(pen, x, y, w, h);
                        }
                        if (d?.Border != null)
                        {
                            if (d.Border.Left) g.DrawLine(border, x, y, x, y + h);
                            if (d.Border.Top) g.DrawLine(border, x, y, x + w, y);
                            if (d.Border.Right) g.DrawLine(border, x + w, y, x + w, y + h);
                            if (d.Border.Bottom) g.DrawLine(border, x, y + h, x + w, y + h);
                        }
                        x += w;
                    }
                    y += h;
                }
            }
        }
    }
}

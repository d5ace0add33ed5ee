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
            using (var font = new Font("Times New Roman", 8f * Math.Max(scale, 0.6f)))
            using (var pen = new Pen(Color.Gray, 0.5f))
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
                        var cell = new RectangleF(x, y, w, h);
                        string text = sheet.GetText(r, c);
                        if (text.Length > 0)
                        {
                            g.DrawString(text, font, Brushes.Black, cell);
                            g.DrawRectangle(pen, x, y, w, h);
                        }
                        x += w;
                    }
                    y += h;
                }
            }
        }
    }
}

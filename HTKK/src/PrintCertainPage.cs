/*
 * Prints or previews only selected pages of a multi-sheet spreadsheet control, numbering pages
 * across all sheets in order. Printing and PrintPreview give each portrait or landscape sheet one
 * of two shared PrintInfo objects, then start the PrintDocument. Its events then run in pairs.
 * QueryPageSettings walks forward from the saved sheet and page to the next requested global page
 * and sets its orientation. PrintPage draws that page with a "Page n/total" footer and records
 * where the next search resumes. The two handlers pass their position to each other only through
 * the instance fields.
 */
using FarPoint.Win.Spread;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;
using System.Collections.Generic;
using System;
using TAX.HTKK.Utilities;

namespace HTKK
{
    public class PrintCertainPage
    {
        /// <summary>
        /// Static, so each new instance replaces the document used by every other instance.
        /// </summary>
        public static PrintDocument printDoc;

        private FpSpread winFpSpread;
        private PrintInfo portraitPI;
        private PrintInfo landscapePI;
        /// <summary>
        /// Global 1-based page numbers to print, counted across sheets in sheet order.
        /// </summary>
        private List<int> pagesRequired;

        /// <summary>
        /// number is the page within the current sheet where QueryPageSettings stopped;
        /// currentNumber is where its next search starts.
        /// </summary>
        private int number = 1;
        private int currentNumber = 1;

        /// <summary>
        /// totalPrint counts drawn pages, and pageCount is the global page the search has reached;
        /// the class never resets either. count holds the current sheet's page count, pagePrint the
        /// page drawn last, and pageCheck one more than the pages drawn so far in the sheet.
        /// </summary>
        private int totalPrint = 0;
        private int totalPage = 0;
        private int count = 0;
        private int pagePrint = 0;
        private int pageCheck = 1;
        private int pageCount = 0;
        private int pageQueryCount = 0;

        /// <summary>
        /// numberOfSheet is the sheet being searched or drawn; currentSheet is where the next
        /// search begins.
        /// </summary>
        private int numberOfSheet = 0;
        private int currentSheet = 0;

        public PrintCertainPage()
        {
            printDoc = new PrintDocument();
            portraitPI = new PrintInfo();
            landscapePI = new PrintInfo();

            setPropertiesPI(portraitPI, PrintOrientation.Portrait, 150);
            setPropertiesPI(landscapePI, PrintOrientation.Landscape, 100);
        }

        /// <summary>
        /// Any failure while setting these options is logged and swallowed, leaving the PrintInfo
        /// partly configured.
        /// </summary>
        private void setPropertiesPI(PrintInfo _printInfo, PrintOrientation _orientation, int footerHeight)
        {
            try
            {
                _printInfo.PdfWriteMode = PdfWriteMode.New;
                _printInfo.PdfWriteTo = PdfWriteTo.File;
                _printInfo.ShowBorder = false;
                _printInfo.ShowColumnHeader = PrintHeader.Hide;
                _printInfo.ShowRowHeader = PrintHeader.Hide;
                _printInfo.Orientation = _orientation;
                _printInfo.SmartPrintPagesTall = 1;
                _printInfo.SmartPrintPagesWide = 1;
                _printInfo.Preview = true;
                _printInfo.FooterHeight = footerHeight;
                _printInfo.Margin = new PrintMargin(_printInfo.Margin.Left, _printInfo.Margin.Top, _printInfo.Margin.Right, _printInfo.Margin.Bottom, _printInfo.Margin.Header, _printInfo.Margin.Footer);
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// totalPage is used only in footers and in the test for more pages.
        /// </summary>
        public PrintCertainPage(FpSpread _winFpSpread, String printerName, List<int> _pagesRequired, int _totalPage)
        {
            try
            {
                printDoc = new PrintDocument();
                portraitPI = new PrintInfo();
                landscapePI = new PrintInfo();

                winFpSpread = _winFpSpread;
                totalPage = _totalPage;
                printDoc.PrinterSettings.PrinterName = printerName;
                pagesRequired = _pagesRequired;

                setPropertiesPI(portraitPI, PrintOrientation.Portrait, 150);
                setPropertiesPI(landscapePI, PrintOrientation.Landscape, 100);
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public void Printing()
        {
            try
            {
                printDoc.PrintPage += printDoc_PrintPage;
                printDoc.QueryPageSettings += printDoc_QueryPageSettings;

                // Sheets whose orientation is neither portrait nor landscape keep their own
                // PrintInfo.
                for (int i = 0; i < winFpSpread.Sheets.Count; i++)
                {
                    if (winFpSpread.Sheets[i].PrintInfo.Orientation == PrintOrientation.Portrait)
                    {
                        winFpSpread.Sheets[i].PrintInfo = this.portraitPI;
                    }
                    else if (winFpSpread.Sheets[i].PrintInfo.Orientation == PrintOrientation.Landscape)
                    {
                        winFpSpread.Sheets[i].PrintInfo = this.landscapePI;
                    }
                }

                printDoc.Print();
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public void PrintPreview()
        {
            PrintPreviewDialog printPreviewDialog = new PrintPreviewDialog();
            printDoc.PrintPage += printDoc_PrintPage;
            printDoc.QueryPageSettings += printDoc_QueryPageSettings;

            try
            {
                for (int i = 0; i < winFpSpread.Sheets.Count; i++)
                {
                    if (winFpSpread.Sheets[i].PrintInfo.Orientation == PrintOrientation.Portrait)
                    {
                        winFpSpread.Sheets[i].PrintInfo = this.portraitPI;
                    }
                    else if (winFpSpread.Sheets[i].PrintInfo.Orientation == PrintOrientation.Landscape)
                    {
                        winFpSpread.Sheets[i].PrintInfo = this.landscapePI;
                    }
                }

                printPreviewDialog.Document = printDoc;
                printPreviewDialog.WindowState = FormWindowState.Maximized;
                printPreviewDialog.ShowDialog();
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void printDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            // The drawing area starts at (80, 100) in page units and is 50 smaller than the page
            // in each dimension.
            System.Drawing.Rectangle printBounds = new System.Drawing.Rectangle(80, 100, e.PageBounds.Width - 50, e.PageBounds.Height - 50);

            for (int sheetIndex = numberOfSheet; sheetIndex < winFpSpread.Sheets.Count; sheetIndex++)
            {
                bool result = false;

                for (int pageIndex = number; pageIndex <= count; pageIndex++)
                {
                    // count is recomputed from the owner-drawn layout for these bounds, replacing
                    // the count QueryPageSettings took from GetPrintPageCount.
                    count = winFpSpread.GetOwnerPrintPageCount(e.Graphics, printBounds, numberOfSheet);

                    pagePrint = number;

                    // If the search position lies past the owner-drawn page count, the sheet's
                    // first page is drawn instead.
                    if (pagePrint > count) pagePrint = 1;

                    // When QueryPageSettings found a requested page, pageCount holds it, so the
                    // page is drawn on the first pass and both loops end.
                    if (pagesRequired.Contains(pageCount))
                    {
                        winFpSpread.Sheets[numberOfSheet].PrintInfo.Footer = "Page " + pageCount.ToString() + "/" + totalPage;
                        winFpSpread.OwnerPrintDraw(e.Graphics, printBounds, numberOfSheet, pagePrint);
                        result = true;

                        // While pages remain in the sheet, the next search resumes one page later;
                        // after drawing page 1 of 2, currentNumber becomes 2.
                        if (pagePrint < count)
                        {
                            pageCheck++;
                            currentNumber = number;
                            currentNumber++;
                        }
                        else
                            pageCheck = 1;

                        totalPrint++;
                        break;
                    }
                }

                if (result)
                {
                    break;
                }
            }

            // Another page follows only if fewer pages were drawn than requested and a requested
            // number lies after the current one and within totalPage. Example: pages {2,3} with
            // two sheets of two pages each. The first pass draws sheet 0 page 2 and the second
            // draws sheet 1 page 1. totalPrint then equals 2, so printing stops.
            if (totalPrint < pagesRequired.Count && pagesRequired.Exists(p => p > pageCount && p <= totalPage))
            {
                e.HasMorePages = true;
                // After a sheet's last page, the next search starts on page 1 of the following
                // sheet.
                if (pagePrint >= count)
                {
                    currentSheet = numberOfSheet;
                    currentSheet++;
                    currentNumber = 1;
                }
            }
            else
                e.HasMorePages = false;
        }

        private void printDoc_QueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            try
            {
                // Resumes from the position PrintPage saved; every page walked here bumps
                // pageCount, so skipped pages still count toward the global number.
                numberOfSheet = currentSheet;

                for (; numberOfSheet < winFpSpread.Sheets.Count; numberOfSheet++)
                {
                    bool result = false;

                    count = winFpSpread.GetPrintPageCount(numberOfSheet);

                    number = currentNumber;

                    for (; number <= count; number++)
                    {
                        pageCount++;

                        // Stops on the first requested page and sets paper orientation from its
                        // sheet, treating anything not portrait as landscape. number and
                        // numberOfSheet then point at that page for PrintPage.
                        if (pagesRequired.Contains(pageCount))
                        {
                            if (winFpSpread.Sheets[numberOfSheet].PrintInfo.Orientation == PrintOrientation.Portrait)
                            {
                                e.PageSettings.Landscape = false;
                                result = true;
                            }
                            else
                            {
                                e.PageSettings.Landscape = true;
                                result = true;
                            }

                            break;
                        }

                        if (pageCheck >= count)
                        {
                            if (count == 1)
                            {
                                break;
                            }
                        }
                    }

                    if (result)
                    {
                        break;
                    }
                    else
                    {
                        // This sheet held no requested page, so the next sheet is searched from
                        // its first page.
                        currentNumber = 1;
                        continue;
                    }
                }
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

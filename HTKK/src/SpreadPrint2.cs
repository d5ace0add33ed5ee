/*
 * Prints a spreadsheet control's sheets page by page through a PrintDocument, and holds static
 * helpers that prepare a report spread before printing. The constructor removes sheets that should
 * not print, copies printer margins onto the sheets that stay, stores the barcode strings and
 * creates a PDF417 barcode COM object. PrintPreview attaches three handlers and then either prints
 * or opens a preview. For each page, QueryPageSettings reads currentSheet to pick the orientation,
 * and PrintPage draws that sheet's page and then advances the counters the two handlers share. The
 * static helpers inThongTinDL, SetupPageBreak and setMlNs read global WinSettings state and pair
 * report sheets with SheetInfos by position. SetPageSizes must run before rectPortrait or
 * rectLandscape is read.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Drawing;
using TAX.HTKK.Business;

namespace HTKK
{
    /// <summary>
    /// Prints a spreadsheet page by page through a PrintDocument. Each printed page gets PDF417
    /// barcodes, a hidden copy of the barcode text, a budget-code footer and a "Trang x/y" page
    /// number. The static helpers prepare hidden rows, page breaks, appendix titles and footers
    /// before printing.
    /// </summary>
    public class SpreadPrint2
    {
        /// <summary>
        /// The document whose events drive output. The constructor points it at the chosen printer,
        /// and PrintPreview attaches this instance's handlers to it.
        /// </summary>
        public PrintDocument printDoc;
        /// <summary>
        /// The caller's own control, not a private copy. The constructor has already removed sheets
        /// from it, so the caller sees the reduced sheet list too.
        /// </summary>
        private FarPoint.Win.Spread.FpSpread winFpSpread;
        /// <summary>
        /// A zero-based index into the sheets that remain after removal. QueryPageSettings reads it
        /// to choose orientation, and PrintPage reads it to draw and then advances it.
        /// </summary>
        private int currentSheet;
        /// <summary>
        /// The 1-based page within the current sheet. It resets to 1 whenever currentSheet moves
        /// on.
        /// </summary>
        private int currentPageOfSheet;
        /// <summary>
        /// The caller's total page count. It is the y in "Trang x/y" and the divisor for barcodes
        /// per page, and it is not recomputed from the remaining sheets.
        /// </summary>
        private int totalPage;
        /// <summary>
        /// The 1-based page number across all sheets. Skipped pages are counted too, so it can be
        /// compared directly with the numbers in lstPagePrint.
        /// </summary>
        private int currentPage;
        /// <summary>
        /// The barcode payloads, which are consumed in order across pages. The array may be null,
        /// in which case no barcode is drawn.
        /// </summary>
        private string[] arrBarcode;
        private TBARCODE5Lib.TBarCode5Class barcode5;
        /// <summary>
        /// The next entry of arrBarcode to draw. It is not reset per page, so entries flow from one
        /// page into the next.
        /// </summary>
        private int currentIdxBarcode;
        /// <summary>
        /// How many barcode slots each drawn page gets, computed in the constructor as a ceiling
        /// division.
        /// </summary>
        private int numBarcodeEachPage;
        /// <summary>
        /// True sends the document straight to the printer, false opens a preview.
        /// </summary>
        private bool isPrint = false;

        /// <summary>
        /// The page sizes are static, so they are shared by every instance and by the static
        /// rectangles. They stay 0 until SetPageSizes runs, and with 0 rectPortrait would be 60
        /// units narrower than nothing, that is, width -60.
        /// </summary>
        private static int _LandscapeWidth;
        public static int LandscapeWidth
        {
            get { return _LandscapeWidth; }
            set { _LandscapeWidth = value; }
        }
        private static int _LandscapeHeight;
        public static int LandscapeHeight
        {
            get { return _LandscapeHeight; }
            set { _LandscapeHeight = value; }
        }
        private static int _PortraitWidth;
        public static int PortraitWidth
        {
            get { return _PortraitWidth; }
            set { _PortraitWidth = value; }
        }
        private static int _PortraitHeight;
        public static int PortraitHeight
        {
            get { return _PortraitHeight; }
            set { _PortraitHeight = value; }
        }

        /// <summary>
        /// Maps each remaining sheet's new position to its index before removal, as built at the
        /// end of the sheet loop in the constructor.
        /// </summary>
        private Dictionary<int, int> dicSheet = new Dictionary<int, int>();
        /// <summary>
        /// The 1-based page numbers to print. The constructor replaces this list with the caller's
        /// argument, which may be null or empty, meaning print everything.
        /// </summary>
        private List<int> lstPagePrint = new List<int>();

        /// <summary>
        /// This is the drawing area for a portrait page: 30 from the left, 85 from the top, leaving
        /// 60 in width and 240 in height for margins, barcodes and the page number. For example, a
        /// page 850 wide and 1100 high gives a rectangle of 790 by 860.
        /// </summary>
        public static Rectangle rectPortrait
        {
            get
            {
                // A new Rectangle is built on every read, so a later call to SetPageSizes takes
                // effect on the next page measured.
                return new Rectangle(30, 85, PortraitWidth - 60, PortraitHeight - 240);
            }
        }
        /// <summary>
        /// This is the landscape counterpart, which reserves only 120 in height below the barcode
        /// band.
        /// </summary>
        public static Rectangle rectLandscape
        {
            get
            {
                // For example, a landscape page 1100 wide and 850 high gives a rectangle of 1040
                // by 730 at (30, 85).
                return new Rectangle(30, 85, LandscapeWidth - 60, LandscapeHeight -
                     (int)Math.Round(120.0));
            }
        }

        /// <summary>The page sizes of the chosen printer, which rectPortrait and rectLandscape draw into.</summary>
        public static void SetPageSizes(PrintDocument printDoc, string printerName)
        {
            // The printer name is set first, so that DefaultPageSettings read just below describes
            // that printer's default paper.
            printDoc.PrinterSettings.PrinterName = printerName;
            // Landscape sizes are the default page bounds with width and height swapped, so
            // LandscapeHeight equals PortraitWidth and LandscapeWidth equals PortraitHeight.
            SpreadPrint2.LandscapeHeight = printDoc.PrinterSettings.DefaultPageSettings.Bounds.Width;
            SpreadPrint2.PortraitWidth = SpreadPrint2.LandscapeHeight;
            SpreadPrint2.LandscapeWidth = printDoc.PrinterSettings.DefaultPageSettings.Bounds.Height;
            SpreadPrint2.PortraitHeight = SpreadPrint2.LandscapeWidth;
        }

        /// <summary>
        /// Builds all printing state. The body runs inside one try, so a failure is logged and
        /// later fields keep their defaults. For example, if both attempts to create the barcode
        /// object fail, barcode5 stays null and numBarcodeEachPage stays 0.
        /// </summary>
        public SpreadPrint2(FarPoint.Win.Spread.FpSpread _winFpSpread, PrintDocument _printDoc, string _printerName,
            string[] _arrBarcode, int _totalPage, List<int> _lstPagePrint, bool _isPrint)
        {
            try
            {
                // This count must match the pages of the sheets that survive removal, because
                // PrintPage uses it only for display and for the barcode split.
                this.totalPage = _totalPage;
                this.currentPage = 1;
                this.printDoc = _printDoc;
                // The static page sizes must be set here, before any page is measured with
                // rectPortrait or rectLandscape.
                SetPageSizes(this.printDoc, _printerName);

                //Fix lỗi Sheet Info = null
                List<int> indexSheetRemove = new List<int>();

                // The loop walks backwards so RemoveAt never shifts a sheet that has not been
                // checked yet. A sheet is dropped when it has no usable sheet info or is empty,
                // unless it is named "header". A hidden sheet is always dropped.
                for (int i = _winFpSpread.Sheets.Count - 1; i >= 0; i--)
                {
                    // Sheet i is matched with SheetInfos[i] by position. Walking backwards keeps i
                    // pointing at the original position until that sheet is handled. A sheet named
                    // "header" in any case survives even with null or empty info, unless it is
                    // hidden.
                    if (((i >= WinSettings.ToKhaiInfo.SheetInfos.Count || WinSettings.ToKhaiInfo.SheetInfos[i] == null || WinSettings.ToKhaiInfo.SheetInfos[i].IsEmptySheet)
                        && _winFpSpread.Sheets[i].SheetName.ToLower() != "header") || !_winFpSpread.Sheets[i].Visible)
                    {
                        // This removes the sheet from the caller's control itself, not from a
                        // local list.
                        _winFpSpread.Sheets.RemoveAt(i);
                    }
                    else
                    {
                        // Only the four page margins come from the printer's defaults. The sheet's
                        // header and footer margins are passed back unchanged.
                        _winFpSpread.Sheets[i].PrintInfo.Margin = new FarPoint.Win.Spread.PrintMargin(
                            this.printDoc.PrinterSettings.DefaultPageSettings.Margins.Left,
                            this.printDoc.PrinterSettings.DefaultPageSettings.Margins.Top,
                            this.printDoc.PrinterSettings.DefaultPageSettings.Margins.Right,
                            this.printDoc.PrinterSettings.DefaultPageSettings.Margins.Bottom,
                            _winFpSpread.Sheets[i].PrintInfo.Margin.Header,
                            _winFpSpread.Sheets[i].PrintInfo.Margin.Footer
                            );

                        // Kept sheets are collected in descending original index, because the loop
                        // runs backwards.
                        indexSheetRemove.Add(i);
                    }
                }

                // This reverses the kept list into a map from new sheet position to original sheet
                // index. For example, if sheets 0, 2 and 4 are kept, the list is [4,2,0] and
                // dicSheet becomes {0:0, 1:2, 2:4}.
                for (int i = 0; i < indexSheetRemove.Count; i++)
                {
                    dicSheet.Add(i, indexSheetRemove[indexSheetRemove.Count - 1 - i]);
                }

                this.winFpSpread = _winFpSpread;
                this.currentSheet = 0;
                this.currentPageOfSheet = 1;
                this.arrBarcode = _arrBarcode;
                // A null array is allowed here. Each entry is written to the run log one by one.
                if (this.arrBarcode != null)
                {
                    for (int i = 0; i < this.arrBarcode.Length; i++)
                    {
                        TAX.HTKK.Utilities.Core.HTKKFile.LogRun("arrBarcode", arrBarcode[i]);
                    }
                }

                this.currentPage = 1;
                // The caller's list is kept by reference, so changes the caller makes before
                // printing affect which pages are drawn.
                this.lstPagePrint = _lstPagePrint;

                this.isPrint = _isPrint;

                // If the COM object cannot be created, the control is registered once and creation
                // is tried again. A second failure falls through to the outer catch and is only
                // logged.
                try
                {
                    // Every barcode this instance draws uses the PDF417 symbology set here.
                    this.barcode5 = new TBARCODE5Lib.TBarCode5Class();
                    this.barcode5.BarCode = TBARCODE5Lib.tag_BarCType.BC_PDF417;
                    this.barcode5.LicenseMe("LICENSEE_NAME", TBARCODE5Lib.tag_licKind.LK_XRDLLPROD, 10000, "LICENSE_KEY", TBARCODE5Lib.tag_licProduct.LP_TB2000);
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    TAX.HTKK.Utilities.Core.HTKKFile.RegisterDll("TBarCode5.ocx");
                    this.barcode5 = new TBARCODE5Lib.TBarCode5Class();
                    this.barcode5.BarCode = TBARCODE5Lib.tag_BarCType.BC_PDF417;
                    this.barcode5.LicenseMe("LICENSEE_NAME", TBARCODE5Lib.tag_licKind.LK_XRDLLPROD, 10000, "LICENSE_KEY", TBARCODE5Lib.tag_licProduct.LP_TB2000);
                }

                this.currentIdxBarcode = 0;

                // The number of barcodes per page is a ceiling division of the barcode count by
                // the page count. For example, 7 barcodes over 3 pages gives 3 per page, and the
                // last page then runs out of entries and gets empty text.
                if (this.arrBarcode == null)
                    this.numBarcodeEachPage = 0;
                else
                    this.numBarcodeEachPage = (this.arrBarcode.Length) % _totalPage == 0 ? (this.arrBarcode.Length) / _totalPage : (this.arrBarcode.Length) / _totalPage + 1;
            }
            catch (Exception ex)
            {
                // The constructor never throws to the caller. A partly built instance can still
                // reach PrintPreview.
                TAX.HTKK.Utilities.Core.HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// When isPrint is true the document goes straight to the printer, otherwise a maximized
        /// preview dialog is shown. In both cases the page handlers below drive the output.
        /// </summary>
        public void PrintPreview(frmHTKKPrintOption parent)
        {
            try
            {
                // The handlers are attached each time this method runs, and all of them work on
                // this instance's counters.
                this.printDoc.BeginPrint += new PrintEventHandler(printDoc_BeginPrint);
                this.printDoc.QueryPageSettings += new QueryPageSettingsEventHandler(printDoc_QueryPageSettings);
                this.printDoc.PrintPage += new PrintPageEventHandler(printDoc_PrintPage);

                // With isPrint the pages are produced at once. Otherwise the preview raises the
                // same events to render them.
                if (isPrint)
                    printDoc.Print();
                else
                {
                    CoolPrintPreview.CoolPrintPreviewDialog dlg = new CoolPrintPreview.CoolPrintPreviewDialog();
                    dlg.Document = this.printDoc;
                    dlg.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                    // ShowDialog is modal, so this method returns only after the preview window
                    // closes.
                    dlg.ShowDialog(parent);
                }
            }
            catch (Exception ex)
            {
                TAX.HTKK.Utilities.Core.HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Each print of the document, the preview's and one started from the preview, starts
        /// again at the first page of the first sheet and at the first barcode.
        /// </summary>
        private void printDoc_BeginPrint(object sender, PrintEventArgs e)
        {
            this.currentSheet = 0;
            this.currentPageOfSheet = 1;
            this.currentPage = 1;
            // Without this reset, a print started from the preview would begin with the counters
            // the preview left behind, past its last page.
            this.currentIdxBarcode = 0;
        }

        /// <summary>
        /// This runs before every page, so each page takes the orientation of the sheet that is
        /// about to be drawn. It must read currentSheet before PrintPage advances it.
        /// </summary>
        public void printDoc_QueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            try
            {
                // If currentSheet has moved past the last sheet, the indexer throws. The catch
                // only logs it, and e.PageSettings stays as the event supplied it.
                if (this.winFpSpread.Sheets[this.currentSheet].PrintInfo.Orientation == FarPoint.Win.Spread.PrintOrientation.Landscape)
                {
                    e.PageSettings.Landscape = true;
                }
                else
                {
                    e.PageSettings.Landscape = false;
                }
            }
            catch (Exception ex)
            {
                TAX.HTKK.Utilities.Core.HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Draws one physical page and advances currentSheet, currentPageOfSheet and currentPage.
        /// The page count of the current sheet is measured with the same rectangle that
        /// OwnerPrintDraw uses, so the advance logic matches what is drawn.
        /// </summary>
        private void printDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {
                int _height = 20;
                int _offsetLeft = 16;
                Rectangle rect;
                // The orientation chosen in QueryPageSettings selects the rectangle. The same rect
                // is used for measuring, drawing and placing the page number.
                if (!e.PageSettings.Landscape)
                    rect = SpreadPrint2.rectPortrait;
                else
                    rect = SpreadPrint2.rectLandscape;

                // This is recomputed on every page, because the current sheet can change between
                // pages and the count depends on the rectangle and Graphics.
                int numOfpages = this.winFpSpread.GetOwnerPrintPageCount(e.Graphics, rect, this.currentSheet);

                // An empty or null page list means every page is printed. Otherwise only the
                // listed 1-based page numbers are drawn.
                if (this.lstPagePrint == null || this.lstPagePrint.Count == 0 || (this.lstPagePrint.Count > 0 && this.lstPagePrint.Contains(currentPage)))
                {
                    // These barcode positions and sizes go to BCDraw unchanged. Landscape moves
                    // the base offset from 3500 to 5000, so the group starts further right on the
                    // wider page.
                    int let17pad_xsl_offsetLeft = 3500;
                    int offsetNext = 150;
                    int rectBarcodeWidth = 1000;

                    if (e.PageSettings.Landscape)
                    {
                        let17pad_xsl_offsetLeft = 5000;
                    }

                    // Collects the text of every barcode drawn on this page, in drawing order.
                    string textOverlap = string.Empty;
                    // The loop runs numBarcodeEachPage times even after the entries run out. When
                    // arrBarcode is null the count is 0, so the body, which reads
                    // arrBarcode.Length, never runs.
                    for (int i = 0; i < numBarcodeEachPage; i++)
                    {
                        // For the menu IDs in this list no barcode is drawn and currentIdxBarcode
                        // does not advance.
                        if ("~L1~L2~L3~L4~L5~L6~L7~L8~L9~T2~T3~T4~T5~T6~T7~T8~T9~H2~H4~D1~D2~D3~D4~D5~I1~I2~I3~I4~I7~I9~J1~J5~J6~J7~J8~J9~M8~M9~K2~K3~K4~K7~G5~G6~G7~G8~G9~99~N2~N8~B8~B9~C6~C7~I8~C8~C9~D6~J2~J3~J4~D7~D8~D9~E1~E2~E3~E9~E4~E5~E6~E7~E8~K5~N3~N4~N5~N6~N7~03~96~97~94~79~90~01~72~H5~H6~O1~O2~O3~O4~O5~O6~O7~B2~M6~P1~P5~P6~P7~Q4~Q5~Q6~Q7~P8~P9~Q1~Q2~Q3~".IndexOf("~" + WinSettings.TTPeriodInfo.menuID + "~") > -1)
                            continue;

                        // For menu "33" barcodes appear only on the first sheet.
                        if (currentSheet > 0 && WinSettings.TTPeriodInfo.menuID == "33")
                        {
                            continue;
                        }

                        // Past the end of the array an empty string is added, so the last pages
                        // can carry less hidden text than the earlier ones.
                        textOverlap += currentIdxBarcode < arrBarcode.Length ? arrBarcode[currentIdxBarcode] : string.Empty;

                        // Barcodes are laid out right to left from the base offset, with a gap of
                        // offsetNext between them. For example, with a portrait offset of 3500, 3
                        // barcodes and a width of 1000, the left edges are 1500, 2650 and 3800.
                        int currentLeft = i == 0 ? let17pad_xsl_offsetLeft - (numBarcodeEachPage - 1 - i) * rectBarcodeWidth :
                            let17pad_xsl_offsetLeft - (numBarcodeEachPage - 1 - i) * rectBarcodeWidth + offsetNext * i;
                        // The control gets the same entry that was appended to textOverlap, so the
                        // hidden text matches the drawn barcodes.
                        this.barcode5.Text = currentIdxBarcode < arrBarcode.Length ? arrBarcode[currentIdxBarcode] : string.Empty;
                        // BCDraw needs a raw device context. The HDC is released right after
                        // drawing, before any further Graphics call on this page.
                        IntPtr hdc = e.Graphics.GetHdc();

                        // Each barcode box is 1000 wide and 420 high, with its top at 50, and is
                        // drawn through the device context.
                        this.barcode5.BCDraw(hdc.ToInt32(), currentLeft, 50, rectBarcodeWidth, 420);
                        e.Graphics.ReleaseHdc();

                        // The index advances only when a barcode is drawn. Pages whose slots were
                        // skipped by the menu checks leave it where it was.
                        this.currentIdxBarcode++;
                    }

                    // The concatenated barcode text is drawn in white at size 3 in the 28-wide
                    // left strip. This keeps it off the visible page while still placing it in the
                    // page output.
                    e.Graphics.DrawString(textOverlap, new Font("Times New Roman", 3, FontStyle.Regular), Brushes.White, new RectangleF(1, 1, 28, (e.PageBounds.Height - 2)));

                    // The footer is rebuilt on sheet 0 before each drawn page, except for menu
                    // "70".
                    if (WinSettings.MenuID != "70")
                    {
                        // The budget-code list is fetched again for every drawn page.
                        string[] lstMLNS = WinDoWorkEvent.getMucLucNganSach();
                        // The footer is always edited on sheet 0, whatever sheet is being drawn,
                        // and is written back with SetPrintInfo below.
                        FarPoint.Win.Spread.PrintInfo info = this.winFpSpread.Sheets[0].PrintInfo;

                        // A null or empty list leaves sheet 0's current footer unchanged.
                        if (lstMLNS != null && lstMLNS.Length > 0)
                        {
                            // The first budget-code entry is bold, italic and underlined. Each
                            // following entry is on a new line ("/n") in plain 8pt Times New
                            // Roman, using Spread footer codes.
                            string strMLNS = lstMLNS[0];
                            String text = @"/fz""8""/fn""Times New Roman""/fb1/fi1/fu1";
                            // For example, with entries A and B the footer becomes the bold,
                            // italic and underlined codes, then A, then "/n" with plain codes,
                            // then B, then "/n" with plain codes again. So every entry is followed
                            // by a line break.
                            strMLNS = text + strMLNS + "/n/fz\"8\"/fn\"Times New Roman\"/fb0/fi0/fu0";
                            if (lstMLNS != null && lstMLNS.Length > 0)
                            {
                                for (int i = 1; i < lstMLNS.Length; i++)
                                {
                                    if (i == lstMLNS.Length)
                                    {
                                        strMLNS += lstMLNS[i];
                                    }
                                    else
                                    {
                                        strMLNS += lstMLNS[i] + @"/n/fz""8""/fn""Times New Roman""/fb0/fi0/fu0";
                                    }
                                }
                            }

                            // Replacing the footer, rather than adding to it, keeps the KHBS note
                            // appended below from piling up when sheet 0 prints more than one
                            // page.
                            info.Footer = strMLNS;
                        }

                        // Because of short-circuit evaluation, KieuKHBS is only used when
                        // currentSheet is 0 and LoaiToKhai is "B". In that case it must be
                        // non-null, or Equals throws and the catch ends this page.
                        string kieuKHBS = WinSettings.ToKhaiInfo.KieuKHBS;
                        // The KHBS note from message "0226" is appended only for a supplementary
                        // declaration (LoaiToKhai "B") of type 1 or 2 when no sheet named KHBS is
                        // present.
                        if (currentSheet == 0 && WinSettings.TTPeriodInfo.LoaiToKhai == "B" && (kieuKHBS.Equals("1") || kieuKHBS.Equals("2")))
                        {
                            bool khbsSheetExist = false;
                            // The search uses ToUpper, so it is case-insensitive, and it covers
                            // only the sheets left after the constructor removed some.
                            for (int i = winFpSpread.Sheets.Count - 1; i >= 0; i--)
                            {
                                if (winFpSpread.Sheets[i].SheetName.ToUpper() == "KHBS")
                                {
                                    khbsSheetExist = true;
                                    break;
                                }
                            }

                            if (!khbsSheetExist)
                            {
                                info.Footer = info.Footer + @"/n/fz""8""/fn""Times New Roman""/fb0/fi0/fu0" + TAX.HTKK.Utilities.Core.HTKKFile.GetMessage("0226");
                            }
                        }

                        // Sheet 0 then prints without its outer border.
                        info.ShowBorder = false;
                        // Page margins come from the printer defaults. The header and footer
                        // heights already on the sheet are kept.
                        info.Margin = new FarPoint.Win.Spread.PrintMargin(
                            this.printDoc.PrinterSettings.DefaultPageSettings.Margins.Left,
                            this.printDoc.PrinterSettings.DefaultPageSettings.Margins.Top,
                            this.printDoc.PrinterSettings.DefaultPageSettings.Margins.Right,
                            this.printDoc.PrinterSettings.DefaultPageSettings.Margins.Bottom,
                            info.Margin.Header,
                            info.Margin.Footer
                            );
                        // Horizontal centering applies within the margins set just above.
                        info.Centering = FarPoint.Win.Spread.Centering.Horizontal;
                        // This must happen before OwnerPrintDraw, so that a page of sheet 0 drawn
                        // next already uses the new footer and margins.
                        this.winFpSpread.SetPrintInfo(info, 0);
                    }

                    // Draws page currentPageOfSheet of the current sheet inside rect, on the same
                    // Graphics that already holds the barcodes and the hidden text.
                    this.winFpSpread.OwnerPrintDraw(e.Graphics, rect, this.currentSheet, this.currentPageOfSheet);

                    // The page number is placed from rect's size only; rect's 30 and 85 offsets
                    // are not added. For a portrait page 850 by 1100, rect is 790 by 860 and the
                    // text box starts at (740, 960). For a landscape page 1100 by 850, rect is
                    // 1040 by 730 and the box starts at (940, 810).
                    int shiftDown = 100;
                    if (e.PageSettings.Landscape)
                    {
                        shiftDown = 80;
                        e.Graphics.DrawString("Trang " + this.currentPage + "/" + this.totalPage, new Font("Times New Roman", 8, FontStyle.Regular), Brushes.Black,
                            new RectangleF(rect.Width - 100, rect.Height + shiftDown, 100, 10));
                    }
                    else
                    {
                        e.Graphics.DrawString("Trang " + this.currentPage + "/" + this.totalPage, new Font("Times New Roman", 8, FontStyle.Regular), Brushes.Black,
                            new RectangleF(rect.Width - 50, rect.Height + shiftDown, 100, 10));
                    }

                    // After the last page of a sheet, move to page 1 of the next sheet.
                    if (this.currentPageOfSheet == numOfpages)
                    {
                        // For example, a sheet measured at 3 pages goes through pages 1, 2 and 3,
                        // and then the next sheet starts at page 1.
                        ++this.currentSheet;
                        this.currentPageOfSheet = 1;
                    }
                    else
                    {
                        ++this.currentPageOfSheet;
                    }

                    // currentPage advances once per physical page, so "Trang x/y" keeps counting
                    // across sheets.
                    ++this.currentPage;

                    // More pages are requested only while currentSheet is below the last sheet
                    // index.
                    if (this.currentSheet < this.winFpSpread.Sheets.Count - 1)
                        e.HasMorePages = true;
                    else
                        e.HasMorePages = false;
                }
                else
                {
                    // A page that is not selected is not drawn, but the counters still advance.
                    // This keeps page numbers and sheet positions in step with a full print.
                    if (this.currentPageOfSheet == numOfpages)
                    {
                        // This is the same advance as on a drawn page, so skipping a page never
                        // shifts which sheet page comes next.
                        ++this.currentSheet;
                        this.currentPageOfSheet = 1;
                    }
                    else
                    {
                        ++this.currentPageOfSheet;
                    }

                    ++this.currentPage;

                    if (this.currentSheet < this.winFpSpread.Sheets.Count - 1)
                        e.HasMorePages = true;
                    else
                        e.HasMorePages = false;

                    // The next page is drawn in its place.
                    if (e.HasMorePages)
                        printDoc_PrintPage(sender, e);

                }
            }
            catch (Exception ex)
            {
                // After an exception, HasMorePages keeps whatever value it already had on these
                // event arguments. If it was never set, the job ends after this page.
                TAX.HTKK.Utilities.Core.HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }

        }

        /// <summary>
        /// Hides rows that should not be printed, depending on the declaration state and period.
        /// Any error is logged and rethrown to the caller.
        /// </summary>
        public static void inThongTinDL(FarPoint.Win.Spread.FpSpread reportSpread)
        {
            try
            {
                string rowTTinDL = "";
                // The menu IDs between # marks for which every sheet with non-null info has its
                // agent rows hidden, even when the sheet has no data.
                string sheetLat = "#B3#B4#B5#A2#A5#A6#A7#C1#C2#C3#C4#C5#";

                #region Ẩn dòng ko có dữ liệu ở PL 02/NĐ-CP

                string[] locTTinDL;
                int sheetIndex = -1;

                // Agent rows are hidden only when no agent tax code is entered.
                if (TAX.HTKK.Utilities.Core.HTKKFormater.isNullString(WinSettings.HTKKHeaderInfo.mstDLyThue))
                    for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count; i++)
                    {
                        // sheetIndex moves in step with i, so SheetInfos and report sheets are
                        // matched by position.
                        sheetIndex++;

                        // A sheet qualifies if it has data, is the first sheet, or the current
                        // menu is in sheetLat. The null check comes first, so a null SheetInfo is
                        // never read.
                        if (WinSettings.ToKhaiInfo.SheetInfos[i] != null && (WinSettings.ToKhaiInfo.SheetInfos[i].CoDuLieu || i == 0 || sheetLat.Contains("#" + WinSettings.MenuID + "#")))
                        {
                            rowTTinDL = WinSettings.ToKhaiInfo.SheetInfos[i].RowTTDLT;

                            // An empty value, or the single "_", means the sheet has no agent row
                            // range.
                            if (!TAX.HTKK.Utilities.Core.HTKKFormater.isNullString(rowTTinDL) && !rowTTinDL.Equals("_"))
                            {
                                // RowTTDLT holds a 1-based inclusive range "start_end". For
                                // example, "5_8" hides zero-based rows 4 to 7.
                                locTTinDL = rowTTinDL.Split('_');
                                // Both ends are parsed with int.Parse. A non-numeric part throws,
                                // and the catch logs it and throws it on.
                                for (int j = int.Parse(locTTinDL[0]) - 1; j < int.Parse(locTTinDL[1]); j++)
                                {
                                    // sheetIndex must be a valid report sheet index for every
                                    // qualifying SheetInfo, so the report spread needs at least as
                                    // many sheets as the highest qualifying position plus one.
                                    reportSpread.Sheets[sheetIndex].SetRowVisible(j, false);
                                }
                            }
                        }
                    }

                #endregion

                #region Thêm 01/PMS-TNDN
                // For menu A4 only, the rows tied to the project-code field on sheet 0 are hidden
                // when that field is empty.
                if (WinSettings.MenuID == "A4")
                {
                    if (reportSpread.Sheets[0].Visible)
                    {
                        // Find returns null when no static cell has this exact path.
                        TAX.HTKK.Utilities.Entity.HTKKCMCCellInfo c0_maHoSo = WinSettings.ToKhaiInfo.SheetInfos[0].StaticCells.Find(cell => cell.Path.Equals("HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/maHoSoKhaiDuAnDauTu"));
                        // "28_39" is a 1-based row range. Once shifted to zero-based it hides rows
                        // 27 to 38 when the project code cell has no value.
                        string[] locMaHoSo = "28_39".Split('_');
                        // The outer test skips a missing cell. The inner test hides the rows only
                        // when the cell exists and its value is empty.
                        if (!TAX.HTKK.Utilities.Core.ConvertHelpers.IsNullOrEmpty(c0_maHoSo, ""))
                        {
                            if (TAX.HTKK.Utilities.Core.ConvertHelpers.IsNullOrEmpty(c0_maHoSo.Value, ""))
                            {
                                reportSpread.Sheets[0].Rows[TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(locMaHoSo[0], 0) - 1, TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(locMaHoSo[1], 0) - 1].Visible = false;
                            }
                        }
                    }
                }
                #endregion

                #region #372201
                // Menus I4 and I7 share one rule that hides the third table on sheet 0 by period.
                if (WinSettings.MenuID == "I4" || WinSettings.MenuID == "I7")
                {
                    if (reportSpread.Sheets[0].Visible)
                    {
                        int nam = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0);
                        // A year or month that cannot be read becomes 0. A year of 0 falls outside
                        // the range, so the table is hidden.
                        int thang = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0);
                        // Table 2 is hidden for any period outside December 2023 to 2025.
                        if (nam < 2023 || nam > 2025 || (nam == 2023 && thang < 12))
                        {
                            // Tables[2] is the third table of sheet 0's info. Its layout gives the
                            // first report row and its RowsValues gives the row count.
                            TAX.HTKK.Utilities.Entity.HTKKCMCTableInfo table = WinSettings.ToKhaiInfo.SheetInfos[0].Tables[2];

                            // Dòng bắt đầu [xls]
                            // Trừ đi 1 dòng bắt đầu và 1 dòng title
                            int rowStart = table.Location.DataLocationReportRowStart - 1;
                            // For example, with DataLocationReportRowStart 20 and three data rows,
                            // rowStart is 19. The title row 17 is hidden, and so are rows 19, 20
                            // and 21. Row 18 keeps its visibility.
                            reportSpread.Sheets[0].Rows[rowStart - 2].Visible = false;
                            for (int i = 0; i < table.RowsValues.Count; i++)
                            {
                                reportSpread.Sheets[0].Rows[rowStart + i].Visible = false;
                            }
                        }
                    }
                }
                #endregion

                #region #373620
                // For menu C7 the same table is hidden by comparing the period's start and end
                // with a fixed window, not by year and month.
                if (WinSettings.MenuID == "C7")
                {
                    if (reportSpread.Sheets[0].Visible)
                    {
                        int nam = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0);
                        DateTime tuNgay = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime(WinSettings.TTPeriodInfo.TuNgay, "dd/MM/yyyy");
                        // Both period bounds are parsed as day/month/year text, the same format as
                        // the fixed window bounds below.
                        DateTime denNgay = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime(WinSettings.TTPeriodInfo.DenNgay, "dd/MM/yyyy");
                        DateTime tuNgay202312 = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime("01/12/2023", "dd/MM/yyyy");
                        DateTime denNgay202512 = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime("31/12/2025", "dd/MM/yyyy");

                        // Table 2 is hidden only when the period does not overlap 01/12/2023 to
                        // 31/12/2025. The overlap counts a start inside, an end inside, or a range
                        // that spans it.
                        if (!((tuNgay >= tuNgay202312 && tuNgay <= denNgay202512) || (denNgay >= tuNgay202312 && denNgay <= denNgay202512) || (tuNgay < tuNgay202312 && denNgay > denNgay202512)))
                        {
                            // From here the rows are hidden exactly as in the I4 and I7 block
                            // above.
                            TAX.HTKK.Utilities.Entity.HTKKCMCTableInfo table = WinSettings.ToKhaiInfo.SheetInfos[0].Tables[2];

                            // Dòng bắt đầu [xls]
                            // Trừ đi 1 dòng bắt đầu và 1 dòng title
                            int rowStart = table.Location.DataLocationReportRowStart - 1;
                            reportSpread.Sheets[0].Rows[rowStart - 2].Visible = false;
                            for (int i = 0; i < table.RowsValues.Count; i++)
                            {
                                reportSpread.Sheets[0].Rows[rowStart + i].Visible = false;
                            }
                        }
                    }
                }
                #endregion

            }
            catch (Exception ex)
            {
                TAX.HTKK.Utilities.Core.HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
                // Unlike SetupPageBreak and setMlNs, which only log, this method passes the error
                // on, so its caller must handle it.
                throw ex;
            }
        }

        /// <summary>
        /// Adds forced page breaks from ConfigPrinter.xml and from fixed rules per menu, then fills
        /// in the tax-reduction appendix titles by period. Errors are only logged.
        /// </summary>
        public static void SetupPageBreak(FarPoint.Win.Spread.FpSpread reportSpread)
        {
            try
            {
                // Each config rule below rereads the breaks for its own sheet before testing them.
                int[] rowPageBreaks = reportSpread.GetRowPageBreaks(0, true);
                List<int> list = new List<int>();
                int breakRow = -1;

                int sheetIndex = 0;

                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // The file is loaded and parsed on every call. A load or parse error jumps to the
                // catch, so none of the fixed breaks or titles below are set either.
                xmlDoc.LoadXml(TAX.HTKK.Utilities.Core.HTKKFile.LoadFile("ConfigPrinter.xml"));
                // The menu ID is placed directly into the XPath, and only the first matching Menu
                // element is used.
                System.Xml.XmlNodeList menu = xmlDoc.SelectNodes("/Root/Menu[@ID='" + WinSettings.MenuID + "']");

                if (menu.Count > 0 && menu[0].HasChildNodes)
                {
                    // Each child element of the menu is one break rule. The rules are applied in
                    // document order.
                    foreach (System.Xml.XmlNode node in menu[0].ChildNodes)
                    {

                        // A missing attribute counts as 0. RowTren and RowDuoi are offsets from
                        // the static cell's row and set the window in which the break is moved.
                        sheetIndex = node.Attributes["Index"] == null ? 0 : TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(node.Attributes["Index"].Value, 0);
                        string pathStaticCell = node.Attributes["PathStaticCell"] == null ? "" : node.Attributes["PathStaticCell"].Value;
                        int RowTren = node.Attributes["RowTren"] == null ? 0 : TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(node.Attributes["RowTren"].Value, 0);
                        int RowDuoi = node.Attributes["RowDuoi"] == null ? 0 : TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(node.Attributes["RowDuoi"].Value, 0);
                        int RowBreak = node.Attributes["RowBreak"] == null ? 0 : TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(node.Attributes["RowBreak"].Value, 0);



                        rowPageBreaks = reportSpread.GetRowPageBreaks(sheetIndex, true);
                        // A sheet with no breaks is skipped, because it already fits on one page.
                        // A sheet whose info is null is also skipped. An Index past SheetInfos
                        // throws and ends the method through the catch.
                        if (rowPageBreaks.Length > 0 && WinSettings.ToKhaiInfo.SheetInfos[sheetIndex] != null)
                        {
                            // rowAfterLastBreak is the row just after the last automatic page break.
                            int rowAfterLastBreak = rowPageBreaks[rowPageBreaks.Length - 1] + 1;
                            TAX.HTKK.Utilities.Entity.HTKKCMCCellInfo c5_TongCong = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells.Find
                                            (cell => cell.Path != null && cell.Path.Equals(pathStaticCell));

                            // If no static cell on that sheet has the rule's path, the rule does
                            // nothing.
                            if (c5_TongCong != null)
                            {
                                // When that row falls inside [RowIndex+RowTren, RowIndex+RowDuoi],
                                // a break is forced at RowIndex+RowBreak instead. For example,
                                // with RowIndex 40, window -3..2 and RowBreak -5, a rowAfterLastBreak between
                                // 37 and 42 gives a break before zero-based row 34.
                                if (rowAfterLastBreak >= c5_TongCong.CellReport.RowIndex + RowTren && rowAfterLastBreak <= c5_TongCong.CellReport.RowIndex + RowDuoi)
                                {
                                    breakRow = c5_TongCong.CellReport.RowIndex + RowBreak;
                                    reportSpread.Sheets[sheetIndex].SetRowPageBreak(breakRow - 1, true);
                                }
                            }
                        }
                    }
                }

                // The second pass adds fixed breaks sheet by sheet, pairing report sheets with
                // SheetInfos by position, as in inThongTinDL.
                int sheetReportIndex = -1;

                for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count; i++)
                {
                    // As above, report sheets and SheetInfos are paired by position.
                    sheetReportIndex++;

                    // Hidden sheets and null infos are skipped, but sheetReportIndex has already
                    // advanced, so the pairing stays aligned.
                    if (WinSettings.ToKhaiInfo.SheetInfos[i] == null || !reportSpread.Sheets[sheetReportIndex].Visible)
                        continue;

                    // The sheet name is compared in lower case, so any capitalisation of KHBS
                    // matches.
                    if (reportSpread.Sheets[sheetReportIndex].SheetName.ToLower() == "khbs")
                    {
                        TAX.HTKK.Utilities.Entity.HTKKCMCCellInfo c4_lyDo_Khac = WinSettings.ToKhaiInfo.SheetInfos[i].StaticCells.Find
                                            (cell => cell.Path != null && cell.Path.Equals("PL01_KHBS/NOIDUNGGIAITHICH/lyDoKhac"));
                        // The KHBS sheet info must contain this cell. If it does not, Find returns
                        // null, reading CellReport throws, and the catch skips the rest of the
                        // method. For example, a cell at row index 50 gives a break at row 43.
                        int rowIndex = c4_lyDo_Khac.CellReport.RowIndex;
                        // The KHBS sheet breaks 7 rows above the "other reason" cell.
                        reportSpread.Sheets[sheetReportIndex].SetRowPageBreak(rowIndex - 7, true);

                    }

                    // For menu 57 the break at row index 64 is set on every visible sheet that has
                    // info.
                    if (WinSettings.MenuID.Equals("57"))
                    {
                        reportSpread.Sheets[sheetReportIndex].SetRowPageBreak(64, true);
                    }

                    // For menu 58 the break is always set on sheet 0, at 171 when
                    // DoanhNghiepHoatDongLienTuc is "LT" and at 251 otherwise. It is set again for
                    // each visible sheet this loop reaches.
                    if (WinSettings.MenuID.Equals("58"))
                    {
                        if (WinSettings.TTPeriodInfo.DoanhNghiepHoatDongLienTuc == "LT")
                        {
                            reportSpread.Sheets[0].SetRowPageBreak(171, true);
                        }
                        else
                            reportSpread.Sheets[0].SetRowPageBreak(251, true);
                    }

                }

                // These two locals are reused for every appendix title written below.
                int[] locCells;
                string txt;

                if (WinSettings.MenuID.Equals("D1"))
                {
                    // For D1 the appendices are sheets 6 and 7. SheetInfos must have at least 8
                    // entries, or this index throws and the catch ends the method.
                    if (WinSettings.ToKhaiInfo.SheetInfos[6] != null)
                    {
                        // ArrayCellId returns column first and row second, so the Cells index
                        // below swaps them into [row, column].
                        locCells = GeneralFunctions.ArrayCellId("B_1");
                        txt = "";
                        // A title is chosen by period type: M for month, Q for quarter, D for day.
                        // When no case matches, an empty title is written and clears the cell.
                        if (WinSettings.TTPeriodInfo.KieuKy == "M")
                        {
                            // A month that cannot be read becomes 0, matches neither range, and
                            // leaves the title empty.
                            if (WinSettings.TTPeriodInfo.Nam.Equals("2023") && (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 6 && TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 12))
                            {
                                txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") && (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 1 && TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 6))
                            {
                                txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                            }
                        }
                        else if (WinSettings.TTPeriodInfo.KieuKy == "Q")
                        {
                            // Quy is compared as text. For the first listed year, any quarter
                            // other than "1" gets the earlier title, including an empty Quy.
                            if (WinSettings.TTPeriodInfo.Nam.Equals("2023") && WinSettings.TTPeriodInfo.Quy != "1")
                            {
                                txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") && (WinSettings.TTPeriodInfo.Quy == "1" || WinSettings.TTPeriodInfo.Quy == "2"))
                            {
                                txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                            }
                        }
                        reportSpread.Sheets[6].Cells[locCells[1], locCells[0]].Text = txt;
                    }

                    // The second appendix uses a three-step title sequence, with cell B_4 instead
                    // of B_1.
                    if (WinSettings.ToKhaiInfo.SheetInfos[7] != null)
                    {
                        locCells = GeneralFunctions.ArrayCellId("B_4");
                        txt = "";
                        if (WinSettings.TTPeriodInfo.KieuKy == "M")
                        {
                            // Any month of the first listed year selects the first title, with no
                            // month check.
                            if (WinSettings.TTPeriodInfo.Nam.Equals("2024"))
                            {
                                txt = "GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 142/2024/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2025") && (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 6))
                            {
                                txt = "GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 174/2024/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2025") && (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) > 6) || WinSettings.TTPeriodInfo.Nam.Equals("2026"))
                            {
                                txt = "GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 204/2025/QH15";
                            }
                        }
                        else if (WinSettings.TTPeriodInfo.KieuKy == "Q")
                        {
                            // The quarterly branch mirrors the monthly one, with quarter 2 as the
                            // split instead of month 6.
                            if (WinSettings.TTPeriodInfo.Nam.Equals("2024"))
                            {
                                txt = "GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 142/2024/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2025") && (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Quy, 0) <= 2))
                            {
                                txt = "GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 174/2024/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2025") && (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Quy, 0) > 2) || WinSettings.TTPeriodInfo.Nam.Equals("2026"))
                            {
                                txt = "GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 204/2025/QH15";
                            }
                        }                       

                        reportSpread.Sheets[7].Cells[locCells[1], locCells[0]].Text = txt;
                    }
                }

                // For D4 the appendices are sheets 2 and 3, so SheetInfos needs at least 4
                // entries.
                if (WinSettings.MenuID.Equals("D4"))
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[2] != null)
                    {
                        locCells = GeneralFunctions.ArrayCellId("B_1");
                        txt = "";
                        // Collection on behalf ("TH") uses a different cut-off for quarters, which
                        // excludes Q1 and Q2 of 2023.
                        if (WinSettings.TTPeriodInfo.ThuHo != "TH")
                        {
                            if (WinSettings.TTPeriodInfo.KieuKy == "M")
                            {
                                if (WinSettings.TTPeriodInfo.Nam.Equals("2023") && (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 6 && TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 12))
                                {
                                    txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                                }
                                else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") && (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 1 && TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 6))
                                {
                                    txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                                }
                            }
                            else if (WinSettings.TTPeriodInfo.KieuKy == "D")
                            {
                                // Period type D starts its first range at month 7, one month later
                                // than type M does.
                                if (WinSettings.TTPeriodInfo.Nam.Equals("2023") && (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 7 && TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 12))
                                {
                                    txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                                }
                                else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") && (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 1 && TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 6))
                                {
                                    txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                                }
                            }
                            else if (WinSettings.TTPeriodInfo.KieuKy == "Q")
                            {
                                if (WinSettings.TTPeriodInfo.Nam.Equals("2023") && WinSettings.TTPeriodInfo.Quy != "1")
                                {
                                    txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                                }
                                else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") && (WinSettings.TTPeriodInfo.Quy == "1" || WinSettings.TTPeriodInfo.Quy == "2"))
                                {
                                    txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                                }
                            }
                        }
                        else
                        {
                            // Under TH, types D and M share the same month rule, which starts at
                            // month 7.
                            if (WinSettings.TTPeriodInfo.KieuKy == "D" || WinSettings.TTPeriodInfo.KieuKy == "M")
                            {
                                if (WinSettings.TTPeriodInfo.Nam.Equals("2023") && (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 7 && TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 12))
                                {
                                    txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                                }
                                else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") && (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 1 && TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 6))
                                {
                                    txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                                }
                            }
                            else if (WinSettings.TTPeriodInfo.KieuKy == "Q")
                            {
                                // Under TH, the first listed year needs a quarter that is neither
                                // "1" nor "2".
                                if (WinSettings.TTPeriodInfo.Nam.Equals("2023") && WinSettings.TTPeriodInfo.Quy != "1" && WinSettings.TTPeriodInfo.Quy != "2")
                                {
                                    txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                                }
                                else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") && (WinSettings.TTPeriodInfo.Quy == "1" || WinSettings.TTPeriodInfo.Quy == "2"))
                                {
                                    txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                                }
                            }
                        }

                        reportSpread.Sheets[2].Cells[locCells[1], locCells[0]].Text = txt;
                    }

                    if (WinSettings.ToKhaiInfo.SheetInfos[3] != null)
                    {
                        locCells = GeneralFunctions.ArrayCellId("B_4");
                        txt = "";
                        // This title ignores KieuKy. The first listed year alone selects it.
                        if (WinSettings.TTPeriodInfo.Nam.Equals("2024"))
                        {
                            txt = "GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 142/2024/QH15";
                        }
                        else if (WinSettings.TTPeriodInfo.Nam.Equals("2025") && ((TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 6 && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.Thang)) || (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Quy, 0) <= 2 && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.Quy))))
                        {
                            txt = "GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 174/2024/QH15";
                        }
                        else if (WinSettings.TTPeriodInfo.Nam.Equals("2025") && ((TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) > 6 && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.Thang)) || (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Quy, 0) > 2 && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.Quy))) || WinSettings.TTPeriodInfo.Nam.Equals("2026"))
                        {
                            txt = "GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 204/2025/QH15";
                        }

                        reportSpread.Sheets[3].Cells[locCells[1], locCells[0]].Text = txt;
                    }
                }

                // For G5 the appendices are sheets 4 and 5, so SheetInfos needs at least 6
                // entries.
                if (WinSettings.MenuID.Equals("G5"))
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[4] != null)
                    {
                        locCells = GeneralFunctions.ArrayCellId("B_1");
                        txt = "";
                        if (WinSettings.TTPeriodInfo.KieuKy == "D" || WinSettings.TTPeriodInfo.KieuKy == "M")
                        {
                            if (WinSettings.TTPeriodInfo.Nam.Equals("2023") && (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 7 && TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 12))
                            {
                                txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") && (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 1 && TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 6))
                            {
                                txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                            }
                        }
                        else if (WinSettings.TTPeriodInfo.KieuKy == "Q")
                        {
                            // Here quarters "3" and "4" are listed explicitly, while D1 accepts
                            // any quarter except "1".
                            if (WinSettings.TTPeriodInfo.Nam.Equals("2023") && (WinSettings.TTPeriodInfo.Quy == "3" || WinSettings.TTPeriodInfo.Quy == "4"))
                            {
                                txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") && (WinSettings.TTPeriodInfo.Quy == "1" || WinSettings.TTPeriodInfo.Quy == "2"))
                            {
                                txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                            }
                        }                       

                        reportSpread.Sheets[4].Cells[locCells[1], locCells[0]].Text = txt;
                    }

                    // The second appendix follows the same three-step rule as D4's sheet 3.
                    if (WinSettings.ToKhaiInfo.SheetInfos[5] != null)
                    {
                        locCells = GeneralFunctions.ArrayCellId("B_4");
                        txt = "";
                        if (WinSettings.TTPeriodInfo.Nam.Equals("2024"))
                        {
                            txt = "GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 142/2024/QH15";
                        }
                        else if (WinSettings.TTPeriodInfo.Nam.Equals("2025") && ((TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 6 && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.Thang)) || (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Quy, 0) <= 2 && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.Quy))))
                        {
                            txt = "GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 174/2024/QH15";
                        }
                        else if (WinSettings.TTPeriodInfo.Nam.Equals("2025") && ((TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) > 6 && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.Thang)) || (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Quy, 0) > 2 && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.Quy))) || WinSettings.TTPeriodInfo.Nam.Equals("2026"))
                        {
                            txt = "GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 204/2025/QH15";
                        }
                        reportSpread.Sheets[5].Cells[locCells[1], locCells[0]].Text = txt;
                    }
                }

                // G7 adds date-range periods (D_D) to the month and quarter rules for the same two
                // sheets as G5.
                if (WinSettings.MenuID.Equals("G7"))
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[4] != null)
                    {
                        locCells = GeneralFunctions.ArrayCellId("B_1");
                        txt = "";
                        // For a date-range period ("D_D"), a period that runs from before 2024
                        // into the first half of 2024 gets the combined title. Dates that were not
                        // supplied stay DateTime.Now, but this branch also requires both strings
                        // to be longer than 8 characters.
                        if (WinSettings.TTPeriodInfo.KieuKy == "D_D")
                        {
                            // tu701 to tu_624 is the whole window that is tested, and tu_101
                            // splits it into the earlier and later halves.
                            DateTime tu701 = new DateTime(2023, 7, 1);
                            DateTime den12_31 = new DateTime(2023, 12, 31);
                            DateTime tu_624 = new DateTime(2024, 6, 30);
                            DateTime tu_101 = new DateTime(2024, 1, 1);
                            DateTime time1 = DateTime.Now;
                            DateTime time2 = DateTime.Now;

                            if (!string.IsNullOrEmpty(WinSettings.TTPeriodInfo.TuNgay) && WinSettings.TTPeriodInfo.TuNgay.Length > 8)
                            {
                                time1 = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime(WinSettings.TTPeriodInfo.TuNgay, "dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(WinSettings.TTPeriodInfo.DenNgay) && WinSettings.TTPeriodInfo.DenNgay.Length > 8)
                            {
                                time2 = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime(WinSettings.TTPeriodInfo.DenNgay, "dd/MM/yyyy");
                            }

                            // The outer test passes when the start or the end lies inside the
                            // window, or when the period covers the whole window. Both date
                            // strings must also be longer than 8 characters.
                            if (((time1.CompareTo(tu_624) <= 0 && tu701.CompareTo(time1) <= 0) || time2.CompareTo(tu_624) <= 0 && tu701.CompareTo(time2) <= 0 || (time1.CompareTo(tu701) <= 0 && tu_624.CompareTo(time2) <= 0)) && WinSettings.TTPeriodInfo.TuNgay.Length > 8 && WinSettings.TTPeriodInfo.DenNgay.Length > 8)
                            {
                                // When the end lies in the later half, a start in that same half
                                // gives the later title alone. Any earlier start gives the
                                // combined title.
                                if (time2.CompareTo(tu_624) <= 0 && time2.CompareTo(tu_101) >= 0)
                                {
                                    if ((time1.CompareTo(tu_624) <= 0 && time1.CompareTo(tu_101) >= 0))
                                    {
                                        txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                                    }
                                    else
                                    {
                                        txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15  VÀ NGHỊ QUYẾT SỐ 110/2023/QH15";
                                    }
                                }
                                else
                                {
                                    // Here the end lies outside the later half. A start before
                                    // tu_101 with an end after tu_624 gives the combined title. A
                                    // start on or after tu_101 gives the later title. Anything
                                    // else, such as a period that ends before tu_101, gives the
                                    // earlier title.
                                    if (time1.CompareTo(tu_101) < 0 && tu_624.CompareTo(time2) < 0)
                                    {
                                        txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15  VÀ NGHỊ QUYẾT SỐ 110/2023/QH15";
                                    }
                                    else if (!(time1.CompareTo(tu_101) < 0))
                                    {
                                        txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                                    }
                                    else
                                        txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                                }
                            }
                        }


                        // This is a separate if, not an else. The M and Q checks only run for
                        // those period types, so they do not replace a D_D result.
                        if (WinSettings.TTPeriodInfo.KieuKy == "M")
                        {
                            // The monthly and quarterly rules match G5's first appendix.
                            if (WinSettings.TTPeriodInfo.Nam.Equals("2023") && (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 7 && TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 12))
                            {
                                txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") && (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) >= 1 && TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 6))
                            {
                                txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                            }
                        }
                        else if (WinSettings.TTPeriodInfo.KieuKy == "Q")
                        {
                            if (WinSettings.TTPeriodInfo.Nam.Equals("2023") && (WinSettings.TTPeriodInfo.Quy == "3" || WinSettings.TTPeriodInfo.Quy == "4"))
                            {
                                txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 101/2023/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2024") && (WinSettings.TTPeriodInfo.Quy == "1" || WinSettings.TTPeriodInfo.Quy == "2"))
                            {
                                txt = "Phụ lục \n GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 110/2023/QH15";
                            }
                        }

                        reportSpread.Sheets[4].Cells[locCells[1], locCells[0]].Text = txt;
                    }

                    if (WinSettings.ToKhaiInfo.SheetInfos[5] != null)
                    {
                        locCells = GeneralFunctions.ArrayCellId("B_4");
                        txt = "";
                        // For D_D the dates are read as in the block above. Dates that were not
                        // supplied stay DateTime.Now before GetTextByDateRange picks the title.
                        if (WinSettings.TTPeriodInfo.KieuKy == "D_D")
                        {
                            DateTime tu2407_01 = new DateTime(2024, 7, 1);
                            DateTime den2412_31 = new DateTime(2024, 12, 31);
                            DateTime tu2506_30 = new DateTime(2025, 6, 30);
                            DateTime tu2501_01 = new DateTime(2025, 1, 1);
                            DateTime time1 = DateTime.Now;
                            DateTime time2 = DateTime.Now;

                            if (!string.IsNullOrEmpty(WinSettings.TTPeriodInfo.TuNgay) && WinSettings.TTPeriodInfo.TuNgay.Length > 8)
                            {
                                time1 = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime(WinSettings.TTPeriodInfo.TuNgay, "dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(WinSettings.TTPeriodInfo.DenNgay) && WinSettings.TTPeriodInfo.DenNgay.Length > 8)
                            {
                                time2 = TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToDateTime(WinSettings.TTPeriodInfo.DenNgay, "dd/MM/yyyy");
                            }

                            // For D_D periods the later appendix title is chosen from the date
                            // range by GetTextByDateRange.
                            txt = GeneralFunctions.GetTextByDateRange(time1, time2);
                        }

                        // M and Q share D4's rule, using the emptiness of Thang and Quy to tell
                        // the two apart. A D_D period never enters this branch, so its title from
                        // above stays.
                        if (WinSettings.TTPeriodInfo.KieuKy == "M" || WinSettings.TTPeriodInfo.KieuKy == "Q")
                        {
                            if (WinSettings.TTPeriodInfo.Nam.Equals("2024"))
                            {
                                txt = "GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 142/2024/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2025") && ((TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) <= 6 && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.Thang)) || (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Quy, 0) <= 2 && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.Quy))))
                            {
                                txt = "GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 174/2024/QH15";
                            }
                            else if (WinSettings.TTPeriodInfo.Nam.Equals("2025") && ((TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) > 6 && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.Thang)) || (TAX.HTKK.Utilities.Core.ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Quy, 0) > 2 && !string.IsNullOrEmpty(WinSettings.TTPeriodInfo.Quy))) || WinSettings.TTPeriodInfo.Nam.Equals("2026"))
                            {
                                txt = "GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ 204/2025/QH15";
                            }
                        }
                        reportSpread.Sheets[5].Cells[locCells[1], locCells[0]].Text = txt;
                    }
                }
            }
            catch (Exception ex)
            {
                TAX.HTKK.Utilities.Core.HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Sets the budget-code footer, the KHBS note and margins on every report sheet whose sheet
        /// info name is present in WinSettings.DicSheet. Report sheet i is paired with
        /// SheetInfos[i].
        /// </summary>
        public static void setMlNs(FarPoint.Win.Spread.FpSpread winFpSpreadReport, PrintDocument printDoc)
        {
            try
            {
                // The list is fetched once for all sheets. A null list returns before any sheet is
                // touched. An empty list still sets the border, margins and centering on each
                // sheet.
                string[] lstMLNS = WinDoWorkEvent.getMucLucNganSach();
                if (lstMLNS == null)
                    return;

                for (int i = 0; i < winFpSpreadReport.Sheets.Count; i++)
                {
                    // Sheets beyond the sheet info list, or with null info, keep their existing
                    // print settings.
                    if (i >= WinSettings.ToKhaiInfo.SheetInfos.Count)
                        continue;

                    if (WinSettings.ToKhaiInfo.SheetInfos[i] == null)
                        continue;

                    // DicSheet is keyed by sheet name, and only sheets whose name it contains are
                    // set up.
                    if (!WinSettings.DicSheet.ContainsKey(WinSettings.ToKhaiInfo.SheetInfos[i].SheetName))
                        continue;

                    FarPoint.Win.Spread.PrintInfo info = winFpSpreadReport.Sheets[i].PrintInfo;
                    if (lstMLNS != null && lstMLNS.Length > 0)
                    {
                        string strMLNS = lstMLNS[0];
                        String text = @"/fz""8""/fn""Times New Roman""/fb1/fi1/fu1";
                        // This builds the same footer string that PrintPage builds for sheet 0,
                        // with each entry followed by a line break.
                        strMLNS = text + strMLNS + @"/n/fz""8""/fn""Times New Roman""/fb0/fi0/fu0";
                        if (lstMLNS != null && lstMLNS.Length > 0)
                        {
                            for (int j = 1; j < lstMLNS.Length; j++)
                            {
                                if (j == lstMLNS.Length)
                                {
                                    strMLNS += lstMLNS[j];
                                }
                                else
                                {
                                    strMLNS += lstMLNS[j] + @"/n/fz""8""/fn""Times New Roman""/fb0/fi0/fu0";
                                }
                            }
                        }

                        info.Footer = strMLNS;
                    }

                    string kieuKHBS = WinSettings.ToKhaiInfo.KieuKHBS;
                    // The note is added only to the first report sheet, under the same conditions
                    // as in PrintPage. KieuKHBS must then be non-null.
                    if (i == 0 && WinSettings.TTPeriodInfo.LoaiToKhai == "B" && (kieuKHBS.Equals("1") || kieuKHBS.Equals("2")))
                    {
                        bool khbsSheetExist = false;
                        // The search covers every sheet of this report spread, including sheets
                        // skipped by the checks above.
                        for (int j = winFpSpreadReport.Sheets.Count - 1; j >= 0; j--)
                        {
                            if (winFpSpreadReport.Sheets[j].SheetName.ToUpper() == "KHBS")
                            {
                                khbsSheetExist = true;
                                break;
                            }
                        }

                        if (!khbsSheetExist)
                        {
                            info.Footer = info.Footer + @"/n/fz""8""/fn""Times New Roman""/fb0/fi0/fu0" + TAX.HTKK.Utilities.Core.HTKKFile.GetMessage("0226");
                        }
                    }

                    info.ShowBorder = false;
                    // The four page margins come from printDoc's printer defaults, so the caller
                    // must set that printer first. The header and footer margins stay as they
                    // were.
                    info.Margin = new FarPoint.Win.Spread.PrintMargin(
                        printDoc.PrinterSettings.DefaultPageSettings.Margins.Left,
                        printDoc.PrinterSettings.DefaultPageSettings.Margins.Top,
                        printDoc.PrinterSettings.DefaultPageSettings.Margins.Right,
                        printDoc.PrinterSettings.DefaultPageSettings.Margins.Bottom,
                        info.Margin.Header,
                        info.Margin.Footer
                        );
                    info.Centering = FarPoint.Win.Spread.Centering.Horizontal;
                    // The edited settings are written back to sheet i, so they are in place before
                    // printing starts.
                    winFpSpreadReport.SetPrintInfo(info, i);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. Sheets after the one that failed keep their previous
                // print settings.
                TAX.HTKK.Utilities.Core.HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
    }
}

using log4net;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Interop.Word;
using dalbeLix.Common;
using System;
using System.IO;
using System.Reflection;
using App = Microsoft.Office.Interop.Excel.Application;
using Excel = Microsoft.Office.Interop.Excel;

namespace dalbeLix.Helpers
{

    /// <summary>
    /// Static helpers that drive Word, Excel and PowerPoint through COM interop to turn Office
    /// files into PDF. Each call starts its own Office instance and quits it before returning, and
    /// the static document fields are shared by every caller.
    /// </summary>
    public class nConvertData
    {
        #region DOCX | XLSX | PTPX
        // DOCX
        #region DOCX

        public static Microsoft.Office.Interop.Word.Document wordDocument { get; set; }

        /// <summary>
        /// Logger named after this class; each conversion logs its exception here before rethrowing
        /// it.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion DOCX


        // XLSX
        #region XLSX

        public static Excel.Workbook excelDocument { get; set; }
        /// <summary>
        /// Both Excel conversions store the open workbook here, so two conversions running at the
        /// same time would overwrite each other's workbook.
        /// </summary>
        public static Excel.Workbook wkb { get; set; }

        #endregion XLSX

        // PTPX
        #region PTPX

        // PTPX
        public static Microsoft.Office.Interop.PowerPoint.Presentation pptPresentation = null;

        #endregion PTPX

        #region Functions
        /// <summary>
        /// Copies the rest of the stream into memory in 4096-byte chunks until Read returns 0. Any
        /// exception gives null instead, so callers must check for null. The source stream is not
        /// closed here.
        /// </summary>
        public static byte[] ToByteArray(Stream stream)
        {
            try
            {
                byte[] buffer = new byte[4096];
                MemoryStream ms = new MemoryStream();
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
            catch
            {
                return null;
            }
        }
        #endregion
        #endregion DOCX | XLSX | PTPX


        #region Convert Function

        // DOCX to PDF
        #region DOCX to PDF

        /// <summary>
        /// Hàm này để convert từ file docx sang pdf, hàm này được cho vào dùng chung và tối ưu cho phía client
        /// </summary>
        /// <param name="filePath">Đường dẫn chứa file sau khi đã download xuống</param>
        /// <param name="tempFile">Đường dẫn của file sau khi đã convert. Trả về 1 cái biến tạm đường dẫn ở Temp. Vì file sẽ hiển thị luôn ko lưu xuống, chỉ cần hiển thị lên.</param>
        public static void ConvertDocxToPdf(string filePath, out string tempFile)
        {
            // This starts a separate Word process. The finally block must quit it, or a hidden
            // WINWORD process stays running after each call.
            var appWord = new Microsoft.Office.Interop.Word.Application();
            Microsoft.Office.Interop.Word.Document wordDocument = null;

            object inputFile = filePath;
            object missing = Type.Missing;
            WdExportFormat exportFormat = WdExportFormat.wdExportFormatPDF;
            bool openAfterExport = false;
            Microsoft.Office.Interop.Word.WdExportOptimizeFor exportOptimizeFor = Microsoft.Office.Interop.Word.WdExportOptimizeFor.wdExportOptimizeForPrint;
            Microsoft.Office.Interop.Word.WdExportRange exportRange = WdExportRange.wdExportAllDocument;
            // With exportRange set to the whole document, Word ignores the start and end pages, so
            // 0 is fine here.
            int startPage = 0;
            int endPage = 0;
            WdExportItem exportItem = WdExportItem.wdExportDocumentContent;
            bool includeDocProps = true;
            bool keepIrm = true;
            WdExportCreateBookmarks exportCreateBookmarks = WdExportCreateBookmarks.wdExportCreateWordBookmarks;
            bool docStructureTags = true;
            bool bitmapMissingFonts = true;
            // False exports a normal PDF, not PDF/A-1.
            bool useIso19005_1 = false;


            try
            {
                // All optional Open arguments are Type.Missing, so Word uses its own defaults and
                // the file opens read-write.
                wordDocument = appWord.Documents.Open(ref inputFile, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);

                string fileName = System.IO.Path.GetFileName(filePath);

                // Each preview gets a new GUID file name under the app's temp folder in
                // ApplicationData, so repeated previews never overwrite each other. Those files
                // are not deleted here.
                string path = (System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), nFolder.fTemp)) + "\\" + Guid.NewGuid().ToString() +".pdf";

                wordDocument.ExportAsFixedFormat(path, exportFormat, openAfterExport, exportOptimizeFor, exportRange, startPage, endPage, exportItem,
                    includeDocProps, keepIrm, exportCreateBookmarks, docStructureTags, bitmapMissingFonts, useIso19005_1, ref missing);

                tempFile = path;

                ((Microsoft.Office.Interop.Word._Document)wordDocument).Close(ref missing, ref missing, ref missing);
                // Setting the field to null stops the finally block from closing the document a
                // second time.
                wordDocument = null;
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                tempFile = string.Empty;
                // tempFile is set to empty before rethrowing, because an out parameter must be
                // assigned on every path. Callers still receive the exception.
                throw ex;

            }


            finally
            {
                // This only runs when the export failed after the document was opened. It closes
                // the document before quitting Word.
                if (wordDocument != null)
                {
                    ((Microsoft.Office.Interop.Word._Document)wordDocument).Close(ref missing, ref missing, ref missing);
                    wordDocument = null;
                }
                if (appWord != null)
                {
                    ((Microsoft.Office.Interop.Word._Application)appWord).Quit(ref missing, ref missing, ref missing);
                    appWord = null;
                }
                // Running Collect and WaitForPendingFinalizers twice frees the COM wrappers, so
                // the Office process can exit once Quit has been called.
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Hàm này để convert từ file docx sang pdf, hàm này được cho vào dùng chung và tối ưu cho phía client
        /// </summary>
        /// <param name="filePath">Đường dẫn chứa file sau khi đã download xuống</param>
        /// <param name="savePath">Đường dẫn để lưu file sau khi đã convert.</param>
        public static void ConvertDocxToPdf(string filePath, string savePath)
        {
            // Same as the temp-file overload, but the PDF goes to savePath chosen by the caller.
            // Any existing file there is handled by Word.
            var appWord = new Microsoft.Office.Interop.Word.Application();
            Microsoft.Office.Interop.Word.Document wordDocument = null;

            object inputFile = filePath;
            object missing = Type.Missing;
            WdExportFormat exportFormat = WdExportFormat.wdExportFormatPDF;
            bool openAfterExport = false;
            Microsoft.Office.Interop.Word.WdExportOptimizeFor exportOptimizeFor = Microsoft.Office.Interop.Word.WdExportOptimizeFor.wdExportOptimizeForPrint;
            Microsoft.Office.Interop.Word.WdExportRange exportRange = WdExportRange.wdExportAllDocument;
            int startPage = 0;
            int endPage = 0;
            WdExportItem exportItem = WdExportItem.wdExportDocumentContent;
            bool includeDocProps = true;
            bool keepIrm = true;
            WdExportCreateBookmarks exportCreateBookmarks = WdExportCreateBookmarks.wdExportCreateWordBookmarks;
            bool docStructureTags = true;
            bool bitmapMissingFonts = true;
            bool useIso19005_1 = false;


            try
            {
                wordDocument = appWord.Documents.Open(ref inputFile, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);

                string fileName = System.IO.Path.GetFileName(filePath);

                wordDocument.ExportAsFixedFormat(savePath, exportFormat, openAfterExport, exportOptimizeFor, exportRange, startPage, endPage, exportItem,
                    includeDocProps, keepIrm, exportCreateBookmarks, docStructureTags, bitmapMissingFonts, useIso19005_1, ref missing);

                ((Microsoft.Office.Interop.Word._Document)wordDocument).Close(ref missing, ref missing, ref missing);
                wordDocument = null;
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw ex;
            }


            finally
            {
                if (wordDocument != null)
                {
                    ((Microsoft.Office.Interop.Word._Document)wordDocument).Close(ref missing, ref missing, ref missing);
                    wordDocument = null;
                }
                if (appWord != null)
                {
                    ((Microsoft.Office.Interop.Word._Application)appWord).Quit(ref missing, ref missing, ref missing);
                    appWord = null;
                }
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
        }
        #endregion

        // XLSX to PDF
        #region XLSX to PDF

        /// <summary>
        /// Hàm này để convert từ file xlsx sang pdf, hàm này được cho vào dùng chung và tối ưu cho phía client
        /// </summary>
        /// <param name="filePath">Đường dẫn chứa file sau khi đã download xuống</param>
        /// <param name="tempFile">Đường dẫn của file sau khi đã convert. Trả về 1 cái biến tạm đường dẫn ở Temp. Vì file sẽ hiển thị luôn ko lưu xuống, chỉ cần hiển thị lên.</param>
        public static void ConvertXlsxToPdf(string filePath, out string tempFile)
        {
            // Starts a separate Excel process, which the finally block quits.
            var appExcel = new Microsoft.Office.Interop.Excel.Application();
            object missing = Type.Missing;


            try
            {
                // The result goes into the static wkb field rather than a local, so the finally
                // block can close a workbook that is still open.
                wkb = appExcel.Workbooks.Open(filePath, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                string fileName = System.IO.Path.GetFileName(filePath);


                // Chỗ này gán cho Temp, vì ta chỉ hiện lên và chả cần lưu nên ta lưu tạm luôn.
                string path = (System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), nFolder.fTemp)) + "\\" + Guid.NewGuid().ToString() + ".pdf";


                // The two booleans are IncludeDocProperties = true and IgnorePrintAreas = false,
                // so any print areas set in the workbook limit what is exported.
                wkb.ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, path, Excel.XlFixedFormatQuality.xlQualityStandard,
                    true, false, missing, missing, missing, missing);

                tempFile = path; // Temp dùng để lưu tạm sang pdf, chỉ để show

                wkb.Close(false, missing, missing);
                wkb = null;
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw ex;
            }

            finally
            {
                if (wkb != null)
                {
                    wkb.Close(false, missing, missing);
                    wkb = null;
                }

                if (appExcel != null)
                {
                    appExcel.Quit();
                    appExcel = null;
                }

                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Hàm này để convert từ file xlsx sang pdf, hàm này được cho vào dùng chung và tối ưu cho phía client
        /// </summary>
        /// <param name="filePath">Đường dẫn chứa file sau khi đã download xuống</param>
        /// <param name="savePath">Đường dẫn để lưu file sau khi đã convert.</param>
        public static void ConvertXlsxToPdf(string filePath, string savePath)
        {
            var appExcel = new Microsoft.Office.Interop.Excel.Application();
            object missing = Type.Missing;

            try
            {
                wkb = appExcel.Workbooks.Open(filePath, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                string fileName = System.IO.Path.GetFileName(filePath);

                wkb.ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, savePath, Excel.XlFixedFormatQuality.xlQualityStandard,
                    true, false, missing, missing, missing, missing);

                wkb.Close(false, missing, missing);
                wkb = null;
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw ex;
            }

            finally
            {
                if (wkb != null)
                {
                    wkb.Close(false, missing, missing);
                    wkb = null;
                }

                if (appExcel != null)
                {
                    appExcel.Quit();
                    appExcel = null;
                }

                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
        }
        #endregion

        // PTPX to PDF
        #region PTPX to PDF

        /// <summary>
        /// Hàm này để convert từ file pptx sang pdf, hàm này được cho vào dùng chung và tối ưu cho phía client
        /// </summary>
        /// <param name="filePath">Đường dẫn chứa file sau khi đã download xuống</param>
        /// <param name="tempFile">Đường dẫn của file sau khi đã convert. Trả về 1 cái biến tạm đường dẫn ở Temp. Vì file sẽ hiển thị luôn ko lưu xuống, chỉ cần hiển thị lên.</param>
        public static void ConvertPtxToPdf(string filePath, out string tempFile)
        {
            //Set parameter
            var appPPT = new Microsoft.Office.Interop.PowerPoint.Application();

            try
            {
                // Opens the file read-only, with an untitled copy, and without a window.
                pptPresentation = appPPT.Presentations.Open(filePath, MsoTriState.msoTrue, MsoTriState.msoTrue, MsoTriState.msoFalse);
                string fileName = System.IO.Path.GetFileName(filePath);


                // Chỗ này gán cho Temp, vì ta chỉ hiện lên và chả cần lưu nên ta lưu tạm luôn.
                string path = (System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), nFolder.fTemp)) + "\\" + Guid.NewGuid().ToString() + ".pdf";

                // Optimised for screen, since this PDF is only shown. The saving overload uses
                // SaveAs instead.
                pptPresentation.ExportAsFixedFormat(
                       path,
                       PpFixedFormatType.ppFixedFormatTypePDF,
                       PpFixedFormatIntent.ppFixedFormatIntentScreen,
                       MsoTriState.msoFalse,
                       PpPrintHandoutOrder.ppPrintHandoutVerticalFirst,
                       PpPrintOutputType.ppPrintOutputSlides,
                       MsoTriState.msoFalse,
                       null,
                       PpPrintRangeType.ppPrintAll,
                       string.Empty,
                       false,
                       true,
                       true,
                       true,
                       false,
                       Type.Missing);

                tempFile = path;

                pptPresentation.Close();

                pptPresentation = null;
            }
            catch (Exception ex)
            {

                _logger.Error(ex);
                // An out parameter must be assigned before the exception leaves the method.
                tempFile = string.Empty;
                throw ex;
            }



            finally
            {
                // This cleanup runs in a finally block, so PowerPoint is quit whether or not an
                // exception is thrown.
                if (pptPresentation != null)
                {
                    pptPresentation.Close();
                    pptPresentation = null;
                }
                if (appPPT != null)
                {
                    appPPT.Quit();
                    appPPT = null;
                }

                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Hàm này để convert từ file pptx sang pdf, hàm này được cho vào dùng chung và tối ưu cho phía client
        /// </summary>
        /// <param name="filePath">Đường dẫn chứa file sau khi đã download xuống</param>
        /// <param name="savePath">Đường dẫn để lưu file sau khi đã convert.</param>
        public static void ConvertPtxToPdf(string filePath, string savePath)
        {
            //Set parameter
            var appPPT = new Microsoft.Office.Interop.PowerPoint.Application();

            try
            {
                pptPresentation = appPPT.Presentations.Open(filePath, MsoTriState.msoTrue, MsoTriState.msoTrue, MsoTriState.msoFalse);
                string fileName = System.IO.Path.GetFileName(filePath);

                // SaveAs with ppSaveAsPDF writes the PDF directly to the path the caller gave.
                pptPresentation.SaveAs(
                   savePath,
                       PpSaveAsFileType.ppSaveAsPDF,
                       MsoTriState.msoTriStateMixed);

                pptPresentation.Close();

                pptPresentation = null;
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw ex;
            }

            finally
            {
                if (pptPresentation != null)
                {
                    pptPresentation.Close();
                    pptPresentation = null;
                }
                if (appPPT != null)
                {
                    appPPT.Quit();
                    appPPT = null;
                }

                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
        }
        #endregion
        #endregion
    }
}

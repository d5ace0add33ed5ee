/*
 * Converts Word, Excel and PowerPoint files to PDF through COM interop, and starts the Windows
 * Forms application. Each conversion method starts its own Office application, opens the source
 * file, exports it, then closes the document and quits the application in a finally block. Two
 * garbage collection passes follow so the interop wrappers release the Office process. Convert
 * methods pick a new GUID-named PDF under the roaming AppData folder and report its path through
 * an out parameter, while Save methods write to the path the caller gives. Main reads a Status
 * value from an XML profile to decide whether to run startup checks before showing the main form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Xml.Serialization;
using System.Windows.Forms;

using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using MsoTriState = Microsoft.Office.Core.MsoTriState;
using System.Xml.Linq;
using System.Threading.Tasks;
using System.Diagnostics.Eventing.Reader;


/// <summary>
/// Every member is static, so the class is used without creating instances; the static Office
/// object fields are its only state.
/// </summary>
public sealed class DocumentExporter
{
    // unmanaged Office objects
    private static Word.Document wordApplication;
    private static Excel.Workbook excelApplication;
    /// <summary>
    /// Holds the workbook opened by ConvertExcelToPdf or SaveExcelAsPdf from open through export
    /// and close; the finally blocks test it for null to decide whether the workbook still needs
    /// closing. Both Excel methods share it.
    /// </summary>
    private static Excel.Workbook excelWorkbook;

    /// <summary>
    /// Holds the presentation open during a PowerPoint conversion; both PowerPoint methods share it
    /// and set it to null after a normal close.
    /// </summary>
    public static PowerPoint.Presentation Presentation = null;

    /// <summary>
    /// Logger named after the declaring type; conversion failures are logged here before they are
    /// rethrown.
    /// </summary>
    private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Getter and setter are overloads of one name: the parameterless form returns the stored
    /// document, and the one-argument form replaces it.
    /// </summary>
    public static Word.Document WordApplication(){
        return wordApplication;
    }
    public static void WordApplication(Word.Document cusWordApplication){
        wordApplication = cusWordApplication;}
    public static Excel.Workbook ExcelApplication()
    {
        return excelApplication;
    }
    public static void ExcelApplication(Excel.Workbook cusExcelApplication)
    {
        excelApplication = cusExcelApplication;
    }
    public static Excel.Workbook ExcelWorkbook()
    {
        return excelWorkbook;
    }
    public static void ExcelWorkbook(Excel.Workbook cusExcelWorkbook)
    {
        excelWorkbook = cusExcelWorkbook;
    }
    /// <summary>
    /// Copies the rest of the stream into a byte array in 4096-byte chunks until Read returns 0.
    /// Any exception, including one from a null stream, makes it return null, so callers must check
    /// for null; a stream already at its end gives an empty array.
    /// </summary>
    public static byte[] ReadStreamToBytes(System.IO.Stream stream)
    {
        try
        {
            byte[] buffer = new byte[4096];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }
        catch {
            return null;
        }
    }
    
    // word functions
    public static void ConvertWordToPdf(string sourcePath, out string pdfPathOutput)
    {
        
        // Exports the Word file at sourcePath to a new PDF and returns that PDF's path in
        // pdfPathOutput. A dedicated Word instance is started for this call and is quit in the
        // finally block whatever happens.
        Word._Application app = new Word.Application();
        Word.Document word = null;
        object sourceFile = sourcePath;
        // Type.Missing passed by ref stands in for every optional COM argument, so Word applies
        // its own defaults.
        object missing = Type.Missing;
        try
        {
            word = app.Documents.Open(ref sourceFile, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            var fileName = Path.GetFileName(sourcePath);
            // Target is the roaming AppData folder joined with StringTable.ConfirmMessage, plus a
            // fresh GUID file name, e.g. AppData\Roaming\<ConfirmMessage>\<guid>.pdf, so repeated
            // calls do not overwrite each other.
            string tempPdfPathOutputPath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.ConfirmMessage) + "\\" + Guid.NewGuid().ToString() + ".pdf";
            // Arguments: don't open after export, optimise for print, whole document (so the 0, 0
            // page range is ignored), content without markup, include document properties, keep
            // IRM, turn Word bookmarks into PDF bookmarks, add structure tags, use bitmaps for
            // missing fonts, not PDF/A.
            word.ExportAsFixedFormat(tempPdfPathOutputPath, Word.WdExportFormat.wdExportFormatPDF, false, Word.WdExportOptimizeFor.wdExportOptimizeForPrint, Word.WdExportRange.wdExportAllDocument, 0, 0, Word.WdExportItem.wdExportDocumentContent, true, true, Word.WdExportCreateBookmarks.wdExportCreateWordBookmarks, true, true, false, ref missing);
            pdfPathOutput = tempPdfPathOutputPath;
            ((Word._Document)word).Close(ref missing, ref missing, ref missing);
            // Cleared after closing so the finally block does not close the same document a second
            // time.
            word = null;
        }
        catch (Exception ex) {
            log.Error(ex);
            // Leaves the out value empty before the exception is rethrown to the caller.
            pdfPathOutput = String.Empty;
            throw ex;
        }
        finally
        {
            // A live document reaches this point only when export or close threw; closing it here
            // stops Word from keeping the file open.
            if (word != null)
            {
                ((Word._Document)word).Close(ref missing, ref missing, ref missing);
                word = null;
            }
            if (app != null)
            {
                app.Quit(ref missing, ref missing, ref missing);
                app = null;
            }
            // wait for the Finalizer to run to release memory
            GC.Collect();
            // Two collect-and-wait rounds: the first runs the finalizers of the COM wrappers,
            // which releases their Office references, and the second collects objects those
            // finalizers freed, so the Office process can exit.
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
    public static void SaveWordAsPdf(string sourcePath, string pdfPathOutput)
    {
        // Same sequence as ConvertWordToPdf, but the PDF goes to the caller's pdfPathOutput and no
        // path is returned; failures are logged and rethrown.
        Word._Application app = new Word.Application();
        Word.Document word = null;
        object sourceFile = sourcePath;
        object missing = Type.Missing;
        try
        {
            word = app.Documents.Open(ref sourceFile, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            var fileName = Path.GetFileName(sourcePath);
            word.ExportAsFixedFormat(pdfPathOutput, Word.WdExportFormat.wdExportFormatPDF, false, Word.WdExportOptimizeFor.wdExportOptimizeForPrint, Word.WdExportRange.wdExportAllDocument, 0, 0, Word.WdExportItem.wdExportDocumentContent, true, true, Word.WdExportCreateBookmarks.wdExportCreateWordBookmarks, true, true, false, ref missing);
            ((Word._Document)word).Close(ref missing, ref missing, ref missing);
            word = null;
        }
        catch (Exception ex)
        {
            log.Error(ex);
            throw ex;
        }
        finally
        {
            if (word != null)
            {
                ((Word._Document)word).Close(ref missing, ref missing, ref missing);
                word = null;
            }
            if (app != null)
            {
                app.Quit(ref missing, ref missing, ref missing);
                app = null;
            }
            // wait for the Finalizer to run to release memory
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
    
    // Excel functions

    public static void ConvertExcelToPdf(string sourcePath, out string pdfPathOutput)
    {
        // Starts a dedicated Excel instance. The opened workbook is stored through the
        // ExcelWorkbook setter rather than in a local, so the finally block can reach it.
        Excel.Application EXapp = new Excel.Application();
        
        try
        {
            ExcelWorkbook(EXapp.Workbooks.Open(sourcePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing));
            var fileName = Path.GetFileName(sourcePath);
            string tempPdfPathOutputPath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.ConfirmMessage) + "\\" + Guid.NewGuid().ToString() + ".pdf";
            // Standard quality, document properties included, print areas honoured
            // (IgnorePrintAreas is false); the page range and open-after-publish arguments keep
            // their defaults.
            ExcelWorkbook().ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, tempPdfPathOutputPath, Excel.XlFixedFormatQuality.xlQualityStandard, true, false, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            pdfPathOutput = tempPdfPathOutputPath;
            ((Excel._Workbook)ExcelWorkbook()).Close(false, Type.Missing, Type.Missing);
            // The Close above passes SaveChanges false, so the workbook's edits are discarded;
            // clearing the field afterwards makes the finally block skip a second close.
            ExcelWorkbook(null);
        }
        catch (Exception ex)
        {
            log.Error(ex);
            // Unlike the Word and PowerPoint converters, this catch does not assign pdfPathOutput;
            // the caller gets only the exception.
            throw ex;  
        }
        finally
        {
            // Still set only when opening succeeded but export or close threw.
            if (ExcelWorkbook() != null)
            {
                ((Excel._Workbook)ExcelWorkbook()).Close(false, Type.Missing, Type.Missing);
                ExcelWorkbook(null);
            }
            if (EXapp != null)
            {
                EXapp.Quit();
                EXapp = null;
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }

    /// <summary>
    /// Variant of ConvertExcelToPdf that writes to the caller-supplied pdfPathOutput and returns no
    /// path.
    /// </summary>
    public static void SaveExcelAsPdf(string sourcePath, string pdfPathOutput)
    {
        Excel.Application EXapp = new Excel.Application();

        try
        {
            ExcelWorkbook(EXapp.Workbooks.Open(sourcePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing));
            var fileName = Path.GetFileName(sourcePath);
            ExcelWorkbook().ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, pdfPathOutput, Excel.XlFixedFormatQuality.xlQualityStandard, true, false, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            ((Excel._Workbook)ExcelWorkbook()).Close(false, Type.Missing, Type.Missing);
            ExcelWorkbook(null);
        }
        catch (Exception ex)
        {
            log.Error(ex);
            throw ex;
        }
        finally
        {
            if (ExcelWorkbook() != null)
            {
                ((Excel._Workbook)ExcelWorkbook()).Close(false, Type.Missing, Type.Missing);
                ExcelWorkbook(null);
            }
            if (EXapp != null)
            {
                EXapp.Quit();
                EXapp = null;
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
    
    // PowerPoint functions

    public static void ConvertPresentationToPdf(string sourcePath, out string pdfPathOutput)
    {
        // Exports a presentation to a GUID-named PDF in the same AppData folder the Word and Excel
        // converters use.
        PowerPoint.Application app = new PowerPoint.Application();

        try
        {
            // Opened read-only, untitled and without a window, so the source file is not changed
            // and nothing is shown on screen.
            Presentation = app.Presentations.Open(sourcePath, MsoTriState.msoTrue, MsoTriState.msoTrue, MsoTriState.msoFalse);
            var fileName = Path.GetFileName(sourcePath);

            var tempPdfPathOutputPath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.ConfirmMessage) + "\\" + Guid.NewGuid().ToString() + ".pdf"; 

            // Screen intent, no slide frames, slides as output, hidden slides left out, whole deck
            // (null range with ppPrintAll), no document properties, IRM settings and structure
            // tags kept, bitmaps for missing fonts, not PDF/A.
            Presentation.ExportAsFixedFormat(tempPdfPathOutputPath, PowerPoint.PpFixedFormatType.ppFixedFormatTypePDF, PowerPoint.PpFixedFormatIntent.ppFixedFormatIntentScreen, MsoTriState.msoFalse, PowerPoint.PpPrintHandoutOrder.ppPrintHandoutVerticalFirst, PowerPoint.PpPrintOutputType.ppPrintOutputSlides, MsoTriState.msoFalse, null, PowerPoint.PpPrintRangeType.ppPrintAll, String.Empty, false, true, true, true, false, Type.Missing);
            pdfPathOutput = tempPdfPathOutputPath;
            Presentation.Close();
            // Cleared so the finally block does not close the presentation again.
            Presentation = null;
        }
        catch (Exception ex)
        {
            log.Error(ex);
            pdfPathOutput = String.Empty;
            throw ex;
        }
        finally
        {
            if (Presentation != null)
            {
                Presentation.Close();
                Presentation = null;
            }
            if (app != null)
            {
                app.Quit();
                app = null;
            }

            // wait for the Finalizer to run to release memory
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
    public static void SavePresentationAsPdf(string sourcePath, string pdfPathOutput)
    {
        // Unlike ConvertPresentationToPdf, this uses SaveAs with the PDF file type instead of
        // ExportAsFixedFormat, writing to the caller's path.
        PowerPoint.Application app = new PowerPoint.Application();

        try
        {
            Presentation = app.Presentations.Open(sourcePath, MsoTriState.msoTrue, MsoTriState.msoTrue, MsoTriState.msoFalse);
            var fileName = Path.GetFileName(sourcePath);

            // msoTriStateMixed is passed as the EmbedTrueTypeFonts argument.
            Presentation.SaveAs(pdfPathOutput, PowerPoint.PpSaveAsFileType.ppSaveAsPDF, MsoTriState.msoTriStateMixed);
            Presentation.Close();
            Presentation = null;
        }
        catch (Exception ex)
        {
            log.Error(ex);
            throw ex;
        }
        finally
        {
            if (Presentation != null)
            {
                Presentation.Close();
                Presentation = null;
            }
            if (app != null)
            {
                app.Quit();
                app = null;
            }

            // wait for the Finalizer to run to release memory
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}

/// <summary>
/// [STAThread] on Main gives the UI thread the single-threaded apartment that Windows Forms
/// requires.
/// </summary>
internal static class Program
{
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
        log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        // read profile path
       
        var fullPath = Path.Combine(Environment.GetFolderPath(
                                       Environment.SpecialFolder.ApplicationData), StringTable.SaveTitle);
        // Loads the profile XML from roaming AppData joined with StringTable.SaveTitle. Single
        // throws unless exactly one SignerProfile element exists, and a missing file or Status
        // element also throws, so startup ends before any window opens.
        var status = XDocument.Load(fullPath).Descendants("SignerProfile").Single().Element("Status").Value;
        // This is an exact, case-sensitive match, so only the string true runs the startup checks;
        // any other value, such as True, opens the main form directly.
        if (status == "true")
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Counts running processes that share the entry assembly's file name; more than one
            // means this instance is a duplicate, so it shows a message and exits.
            if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location)).Length > 1)
            {
                MessageBox.Show("The program is already running.\nIf you don't see the instance of program on screen, please terminate the running nSigner.exe instance in Windows Task Manager");
                return;
            }

            var m_path = Environment.GetFolderPath(
                        Environment.SpecialFolder.ApplicationData);
            DirectoryInfo m_di = new DirectoryInfo(m_path);
            // The parent of the roaming AppData folder is the user's AppData folder, so this
            // points at a folder under LocalLow, which is deleted with all its contents on every
            // checked start.
            m_path = m_di.Parent.FullName + @"\LocalLow\nSigner";

            if (!String.IsNullOrEmpty(m_path) && System.IO.Directory.Exists(m_path))
            {
                System.IO.Directory.Delete(m_path, true);
            }

            // If the updater reports that it launched a newer version, this process exits without
            // showing a form.
            if (UpdateLauncher.LaunchUpdateIfNewer())
            {
                return;
            }
            // Also exits without a form while the named command-line process is running.
            if (UpdateLauncher.IsProcessRunning("nSignerCLI"))
            {
                return;
            }

            Application.Run(new MainForm2());
        }
        else {
            // When Status is not true, the duplicate-instance, cleanup and update checks are all
            // skipped.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm2());
        }
    }

}

/// <summary>
/// XmlRoot maps this class to the SignerProfile element. Values are read and written through paired
/// get and set methods whose names differ from the fields they wrap: SignerName wraps
/// nsignerProfilePath, and Signers wraps listOfFiles.
/// </summary>
[XmlRoot(ElementName = "SignerProfile")]
public sealed class SignerProfile
{
    private string nsignerProfilePath;
   
    private List<SignatureProfile> listOfFiles;

    public string SignerName()
    {
        return nsignerProfilePath;
    }
    public void SignerName(string cusNsignerProfilePath)
    {
        nsignerProfilePath = cusNsignerProfilePath;
    }
    public List<SignatureProfile> Signers()
    {
        return listOfFiles;
    }
    public void Signers(List<SignatureProfile> cusListOfFiles)
    {
        listOfFiles = cusListOfFiles;
    }
}

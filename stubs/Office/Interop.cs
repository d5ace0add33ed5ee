// Stand-in for Microsoft Office (Word, Excel, PowerPoint) driven through COM interop, a host
// program that can't be had here: the members the program calls. Opening needs the file to exist;
// exporting to PDF writes a plain one-page blank PDF at the given path (no layout of the document).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTrue = -1, msoFalse = 0, msoTriStateMixed = -2 }
}

namespace Microsoft.Office.Interop
{
    static class BlankPdf
    {
        public static void Write(string path)
        {
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] >>",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (int o in offsets) pdf.Append($"{o:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            File.WriteAllBytes(path, Encoding.ASCII.GetBytes(pdf.ToString()));
        }

        public static void MustExist(string path)
        {
            if (!File.Exists(path)) throw new FileNotFoundException("The document was not found", path);
        }
    }
}

namespace Microsoft.Office.Interop.Word
{
    public enum WdExportFormat { wdExportFormatPDF = 17 }
    public enum WdExportOptimizeFor { wdExportOptimizeForPrint = 0 }
    public enum WdExportRange { wdExportAllDocument = 0 }
    public enum WdExportItem { wdExportDocumentContent = 0 }
    public enum WdExportCreateBookmarks { wdExportCreateWordBookmarks = 2 }

    public interface _Application
    {
        void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument);
    }

    public interface _Document
    {
        void Close(ref object saveChanges, ref object originalFormat, ref object routeDocument);
    }

    public class Application : _Application
    {
        public Documents Documents { get; } = new Documents();

        /// <summary>
        /// Does nothing here, while Word's Quit closes the application.
        /// </summary>
        public void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument) { }
    }

    public class Documents
    {
        public Document Open(ref object fileName, ref object confirmConversions, ref object readOnly, ref object addToRecentFiles,
            ref object passwordDocument, ref object passwordTemplate, ref object revert, ref object writePasswordDocument,
            ref object writePasswordTemplate, ref object format, ref object encoding, ref object visible, ref object openAndRepair,
            ref object documentDirection, ref object noEncodingDialog, ref object xmlTransform)
        {
            // Only checks that the file exists and ignores every other argument, such as the
            // password or read-only flag, while Word opens and parses the document.
            BlankPdf.MustExist((string)fileName);
            return new Document();
        }
    }

    public class Document : _Document
    {
        public void ExportAsFixedFormat(string outputFileName, WdExportFormat exportFormat, bool openAfterExport, WdExportOptimizeFor optimizeFor,
            WdExportRange range, int from, int to, WdExportItem item, bool includeDocProps, bool keepIRM, WdExportCreateBookmarks createBookmarks,
            bool docStructureTags, bool bitmapMissingFonts, bool useISO19005_1, ref object fixedFormatExtClassPtr)
        {
            BlankPdf.Write(outputFileName);
        }

        public void Close(ref object saveChanges, ref object originalFormat, ref object routeDocument) { }
    }
}

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFixedFormatType { xlTypePDF = 0 }
    public enum XlFixedFormatQuality { xlQualityStandard = 0 }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit() { }
    }

    public class Workbooks
    {
        public Workbook Open(string filename, object updateLinks, object readOnly, object format, object password, object writeResPassword,
            object ignoreReadOnlyRecommended, object origin, object delimiter, object editable, object notify, object converter,
            object addToMru, object local, object corruptLoad)
        {
            BlankPdf.MustExist(filename);
            return new Workbook();
        }
    }

    public class Workbook
    {
        public void ExportAsFixedFormat(XlFixedFormatType type, object filename, object quality, object includeDocProperties,
            object ignorePrintAreas, object from, object to, object openAfterPublish, object fixedFormatExtClassPtr)
        {
            BlankPdf.Write((string)filename);
        }

        public void Close(object saveChanges, object filename, object routeWorkbook) { }
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using Microsoft.Office.Core;

    public enum PpFixedFormatType { ppFixedFormatTypePDF = 2 }
    public enum PpFixedFormatIntent { ppFixedFormatIntentScreen = 1 }
    public enum PpPrintHandoutOrder { ppPrintHandoutVerticalFirst = 1 }
    public enum PpPrintOutputType { ppPrintOutputSlides = 1 }
    public enum PpPrintRangeType { ppPrintAll = 1 }
    public enum PpSaveAsFileType { ppSaveAsPDF = 32 }

    public class Application
    {
        public Presentations Presentations { get; } = new Presentations();

        public void Quit() { }
    }

    public class Presentations
    {
        public Presentation Open(string fileName, MsoTriState readOnly, MsoTriState untitled, MsoTriState withWindow)
        {
            BlankPdf.MustExist(fileName);
            return new Presentation();
        }
    }

    public class Presentation
    {
        public void ExportAsFixedFormat(string path, PpFixedFormatType fixedFormatType, PpFixedFormatIntent intent, MsoTriState frameSlides,
            PpPrintHandoutOrder handoutOrder, PpPrintOutputType outputType, MsoTriState printHiddenSlides, object printRange,
            PpPrintRangeType rangeType, string slideShowName, bool includeDocProperties, bool keepIRMSettings, bool docStructureTags,
            bool bitmapMissingFonts, bool useISO19005_1, object externalExporter)
        {
            BlankPdf.Write(path);
        }

        public void SaveAs(string fileName, PpSaveAsFileType fileFormat, MsoTriState embedTrueTypeFonts)
        {
            // Writes the blank PDF whatever fileFormat asks for, while PowerPoint saves in the
            // format it is given.
            BlankPdf.Write(fileName);
        }

        public void Close() { }
    }
}

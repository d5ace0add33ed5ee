using dalbeLix.Common;
using OfficeOpenXml;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace dalbeLix.Helpers
{
    public class ExcelHelpers
    {
        public static List<ListSignatureForExcel> DataForExcels = new List<ListSignatureForExcel>();

        /// <summary>
        /// Rows are appended after the last used row. Columns 1–4 hold the number and file fields,
        /// and InfoSignature fills columns 5 onward.
        /// </summary>
        public static void AddRowToExcel(List<ListSignatureForExcel> listSignatureForExcels)
        {
            // Needs EPPlus 4.x (LGPL), which has no license context to set (EPPlus 5 and newer
            // ask for one before a package is opened).
            var filetest = @"D:\Vendor\HSMduan\Project\AppClient\testfolder\test.xlsx";
            using (ExcelPackage excelPackage = new ExcelPackage(new FileInfo(filetest)))
            {
                // The first sheet (EPPlus 4 counts them from 1), or a new one when the workbook
                // does not exist yet.
                ExcelWorksheet ws1 = excelPackage.Workbook.Worksheets.FirstOrDefault() ?? excelPackage.Workbook.Worksheets.Add("Sheet1");

                // Lấy số row hiện có.
                int currentRowIndex = ws1.Dimension?.Rows ?? 0;

                // Vì mình sẽ thêm data vào row 2, row đầu tiên luôn là header
                // Nên rowIndex phải tăng lên 1.
                int newRowIndex = currentRowIndex + 1;

                for (int i = 0; i < listSignatureForExcels.Count; i++)
                {
                    // With a header and three data rows, Dimension.Rows is 4. The new row 5 then
                    // gets 4 in column 1, continuing the sequence.
                    ws1.Cells[newRowIndex, 1].Value = currentRowIndex;
                    ws1.Cells[newRowIndex, 2].Value = listSignatureForExcels[i].FileName;
                    ws1.Cells[newRowIndex, 3].Value = listSignatureForExcels[i].FileSignature;
                    ws1.Cells[newRowIndex, 4].Value = listSignatureForExcels[i].NumberSignature;
                    var k = 4;
                    foreach (var item in listSignatureForExcels[i].InfoSignature)
                    {
                        k++;
                        ws1.Cells[newRowIndex, k].Value = item;
                    }
                    currentRowIndex++;
                    newRowIndex++;
                }

                // The whole workbook is written back, overwriting the file.
                Directory.CreateDirectory(Path.GetDirectoryName(filetest));
                File.WriteAllBytes(filetest, excelPackage.GetAsByteArray());
            }
        }
    }
}

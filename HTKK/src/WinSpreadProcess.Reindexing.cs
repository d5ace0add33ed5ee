/*
 * Fills and renumbers the data tables of a spreadsheet sheet view from the sheet's table
 * descriptions. Rows are addressed by 1-based template or report start rows, converted to 0-based
 * sheet indexes. BindDataLargeAfterExport writes only checkbox, date and month-year columns in
 * blocks of 10000 rows: each block gets a cell type, then one array write. The reindexing methods
 * write sequence numbers into each table's STT column: plain, prefixed with the table's STT value,
 * or lettered. fpSpBindDataReport fills a report layout in order: static cells, then for each
 * table its header, rows and footer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinSpreadProcess
    {
        /// <summary>
        /// Writes typed column values for table i, either for the table's own rows or, when
        /// rowValues is given, for new rows placed after the table's existing rows. Only cells
        /// whose Controltype is "2", "14" or "19" are written. Each value is read as RowValue[j],
        /// so every row's value list must line up with RowsInfo.Cells. Errors are logged and then
        /// rethrown to the caller.
        /// </summary>
        public static void BindDataLargeAfterExport(SheetView sView,HTKKCMCSheetInfo sInfo,int i,List<HTKKCMCRowValue> rowValues)
        {
            try
            {
                int subValue = sInfo.Tables[i].RowsInfo.Cells[0].CellTemplate.ColIndex - sInfo.Tables[i].iColumnSTT;

                HTKKCMCRowInfo rowsInfo = sInfo.Tables[i].RowsInfo;
                // Row offset added to every target row. It stays 0 when the table's own rows are
                // written. When extra rows are passed in, it is the existing row count, so those
                // rows land below the rows already bound.
                int countRow = 0;
                List<HTKKCMCRowValue> listRowValues = null;
                int countListRow = 0;

                if (rowValues != null)
                {
                    countRow = sInfo.Tables[i].RowsValues.Count;
                    listRowValues = rowValues;
                    countListRow = listRowValues.Count;
                }
                else
                {
                    listRowValues = sInfo.Tables[i].RowsValues;
                    countListRow = listRowValues.Count;

                }

                int beginRow = 0;
                // Block count is the row count divided by 10000, rounded up. For example, 25000
                // rows give 3 blocks: 0 to 9999, 10000 to 19999 and 20000 to 24999.
                int loopTimes = countListRow % 10000 > 0 ? (countListRow / 10000) + 1 : countListRow / 10000;

                // With no rows the count is forced to 1. That block then has zero rows, and empty
                // arrays are built for it.
                if (loopTimes == 0)
                    loopTimes = 1;

                for (int iTimes = 0; iTimes < loopTimes; iTimes++)
                {
                    // A full collection runs before each block, so the arrays from the previous
                    // block can be reclaimed before the next ones are allocated.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    // The block's end is exclusive and capped at the row count. Only the last
                    // block can be shorter than 10000 rows.
                    int endRow = (iTimes + 1) * 10000;
                    int numberCurrentRow = 0;
                    if (endRow > countListRow)
                    {
                        endRow = countListRow;
                    }
                    beginRow = (iTimes) * 10000;
                    numberCurrentRow = endRow - beginRow;
                    for (int j = 0; j < rowsInfo.Cells.Count; j++)
                    {
                        //Set cac gia tri kieu CheckBOX, DATE.....
                        if (rowsInfo.Cells[j].Controltype == "2" ||
                            rowsInfo.Cells[j].Controltype == "14" ||
                            rowsInfo.Cells[j].Controltype == "19")
                        {
                            //tao object luu gia tri
                            object[,] data = new object[numberCurrentRow, 1];

                            // One value per row of the block is held in a single-column array,
                            // later written in one call.
                            for (int index = 0; index < numberCurrentRow; index++)
                            {
                                List<string> rowValue = listRowValues[beginRow + index].RowValue;
                                switch (rowsInfo.Cells[j].Controltype)
                                {
                                    case "2":
                                        // "TRUE" and "X" match in any letter case, and "1" matches
                                        // exactly. Any other text, including an empty string,
                                        // becomes "False".
                                        if (rowValue[j].ToUpper() == "TRUE" 
                                            || rowValue[j] == "1" 
                                            || rowValue[j].ToUpper() == "X")
                                        {
                                            data[index, 0] = "True";
                                        }
                                        else
                                        {
                                            data[index, 0] = "False";
                                        }
                                        break;
                                    case "14":
                                        // Each date text is passed through the shared formatter
                                        // before it is stored. Month-year text in case "19" goes
                                        // through a separate formatter.
                                        data[index, 0] = HTKKFormater.toDateDDMMYYYY(rowValue[j], false);
                                        break;
                                    case "19":
                                        data[index, 0] = HTKKFormater.toDateMMYYYY(rowValue[j], false);
                                        break;
                                    default:
                                        break;
                                }
                            }

                            //Tinh toan vi tri hien tai de Set Formart CellType cho vung chinh xac   
                            HTKKCMCTableCellInfo cellInfo = rowsInfo.Cells[j]; 
                            // The target row is DataLocationTemplateRowStart + countRow + beginRow
                            // - 1, where the -1 turns the 1-based start into a 0-based index. For
                            // example, start 10, countRow 0 and the first block give row 9.
                            Cell startCellFormat = sView.Cells[sInfo.Tables[i].Location.DataLocationTemplateRowStart + countRow + beginRow - 1,
                                                    cellInfo.CellTemplate.ColIndex - 1];
                            // The range ends at start + countRow + endRow - 2, which is the last
                            // row of the block. With start 10 and endRow 10000 it ends at row
                            // 10008, giving 10000 rows from row 9.
                            Cell endCellFormat = sView.Cells[sInfo.Tables[i].Location.DataLocationTemplateRowStart + countRow + beginRow - 1,
                                                    cellInfo.CellTemplate.ColIndex - 1,
                                                    sInfo.Tables[i].Location.DataLocationTemplateRowStart + countRow + endRow - 2,
                                                    cellInfo.CellTemplate.ColIndex - 1];

                            // The cell type is set on the whole block range before any value is
                            // written. The mask cells use '.' as the placeholder for positions not
                            // yet typed.
                            switch (rowsInfo.Cells[j].Controltype)
                            {
                                case "2":
                                    {
                                        endCellFormat.CellType = new CheckBoxCellType(); break;
                                    }
                                case "14":
                                    {
                                        MaskCellType dateType = new MaskCellType();
                                        dateType.Mask = "00/00/0000";
                                        dateType.MaskChar = '.';
                                        endCellFormat.CellType = dateType;
                                        break;
                                    }
                                case "19":
                                    {
                                        MaskCellType monthYearType = new MaskCellType();
                                        monthYearType.Mask = "00/0000";
                                        monthYearType.MaskChar = '.';
                                        endCellFormat.CellType = monthYearType;
                                        break;
                                    }
                                case "109":
                                    {
                                        MaskCellType yearType = new MaskCellType();
                                        yearType.Mask = "0000";
                                        yearType.MaskChar = '.';
                                        endCellFormat.CellType = yearType;
                                        break;
                                    }
                            }
                            //SetCellValue
                            sView.SetArray(sInfo.Tables[i].Location.DataLocationTemplateRowStart + countRow + beginRow - 1,
                                                    sInfo.Tables[i].RowsInfo.Cells[j].CellTemplate.ColIndex - 1,
                                                    data);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The method name is logged with the exception before it is rethrown.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        private static void SetArrayToSpread( SheetView sView, int row,int col,object[,] arrValue)
        {
            int arrayLen = arrValue.GetLength(0);
            if (arrayLen > 10000)
            {
                int count = arrayLen % 10000 > 0 ? (arrayLen / 10000) + 1 : arrayLen / 10000;
                for (int i = 0; i < count; i++)
                {
                    int end = (i + 1) * 10000;
                    if (end > arrayLen)
                    {
                        end = arrayLen;
                    }
                    row = row + end - (i * 10000);
                }
            }
        }
        /// <summary>
        /// For each table that has a CellTableSTT cell, the table's TableID is written both into
        /// that sheet cell and into the cell's Value. The table's rows are then renumbered. Because
        /// Value is overwritten first, the numbering prefix in fpSpReindexingTableTemplate is
        /// always the TableID. Exceptions are logged and not rethrown.
        /// </summary>
        public static void fpSpReindexingSheetTemplate(SheetView sView,HTKKCMCSheetInfo sInfo)
        {
            try
            {
                for (int i = 0; i < sInfo.Tables.Count; i++)
                {
                    if (sInfo.Tables[i].CellTableSTT != null)
                    {
                        // CellTableSTT holds 1-based row and column numbers, so both are reduced
                        // by one before indexing the sheet.
                        sView.Cells[sInfo.Tables[i].CellTableSTT.RowIndex - 1, sInfo.Tables[i].CellTableSTT.ColIndex - 1].Value = sInfo.Tables[i].TableID;
                        sInfo.Tables[i].CellTableSTT.Value = sInfo.Tables[i].TableID;
                        WinSpreadProcess.fpSpReindexingTableTemplate(sView, sInfo.Tables[i]);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// This is the report-layout version of fpSpReindexingSheetTemplate. It uses
        /// CellTableReportSTT, writes the TableID into it and renumbers through
        /// fpSpReindexingTableReport.
        /// </summary>
        public static void fpSpReindexingSheetReport(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                for (int i = 0; i < sInfo.Tables.Count; i++)
                {
                    if (sInfo.Tables[i].CellTableReportSTT != null)
                    {
                        sView.Cells[sInfo.Tables[i].CellTableReportSTT.RowIndex - 1, sInfo.Tables[i].CellTableReportSTT.ColIndex - 1].Value = sInfo.Tables[i].TableID;
                        sInfo.Tables[i].CellTableReportSTT.Value = sInfo.Tables[i].TableID;
                        WinSpreadProcess.fpSpReindexingTableReport(sView, sInfo.Tables[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Writes one sequence label per row of the table into column iColumnSTT, starting at the
        /// template data start row. Each cell's formula is cleared before its text is set, so the
        /// number written here takes the place of the formula. Nothing is written when iColumnSTT
        /// is negative. Errors are only logged.
        /// </summary>
        public static void fpSpReindexingTableTemplate(SheetView sView, HTKKCMCTableInfo tableInfo)
        {
            try
            {
                for (int j = 0; j < tableInfo.RowsValues.Count; j++)
                {
                    if (tableInfo.iColumnSTT >= 0)
                    {
                        if (tableInfo.CellTableSTT != null)
                        {
                            // hien tai chi ap dung rieng cho ToKhai QTT-TNCN (20/05/2015)
                            if (tableInfo.CellTableSTT.Value == "abc")
                            {
                                // The list holds 23 letter labels, index 0 to 22. Rows after the
                                // 23rd all reuse the last label, because the index is capped at
                                // 22.
                                string abcString;
                                abcString = "a~b~c~d~đ~e~g~h~i~k~l~m~n~o~p~q~r~s~t~u~v~x~y";
                                string[] abcArray = abcString.Split('~').ToArray();
                                sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + j - 1, tableInfo.iColumnSTT - 1].ResetFormula();                                
                                sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + j - 1, tableInfo.iColumnSTT - 1].Text = abcArray[(j >= 22 ? 22 : j)];
                            }
                            else
                            {
                                 sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + j - 1, tableInfo.iColumnSTT - 1].ResetFormula();
                                     // The label is the table's STT value, a dot and the 1-based
                                     // row number. For example, value "2" on the third row (j = 2)
                                     // gives "2.3".
                                     sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + j - 1, tableInfo.iColumnSTT - 1].Text = tableInfo.CellTableSTT.Value + "." + (j + 1).ToString();

                            }
                        }
                        else
                        {
                            sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + j - 1, tableInfo.iColumnSTT - 1].ResetFormula();
                            // Without a table STT cell, rows get the plain numbers "1", "2" and so
                            // on.
                            sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + j - 1, tableInfo.iColumnSTT - 1].Text = (j + 1).ToString();
                        }

                        
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Numbers the first count rows of the table's STT column as 1..count in one array write.
        /// This replaces the per-cell loop of fpSpReindexingTableTemplate. It ignores any table
        /// prefix and writes integers, not text. A negative count fails when the array is
        /// allocated, and that error is only logged.
        /// </summary>
        public static void fpSpQuickReindexingTableTemplate(SheetView sView, HTKKCMCTableInfo tableInfo, int count)
        {
            try
            {
                object[,] data = new object[count, 1];
                for (int i = 0; i < count; i++)
                {
                    data[i, 0] = (i + 1);
                }

                // Formulas are cleared over exactly the rows that will receive numbers. These are
                // 0-based rows start - 1 through start + count - 2; for example, start 5 and count
                // 3 give rows 4 to 6.
                sView.Cells[tableInfo.Location.DataLocationTemplateRowStart - 1, tableInfo.iColumnSTT - 1,
                    tableInfo.Location.DataLocationTemplateRowStart + count - 2, tableInfo.iColumnSTT - 1].Formula = "";
                sView.SetArray(tableInfo.Location.DataLocationTemplateRowStart - 1, tableInfo.iColumnSTT - 1, data);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }

        }

        /// <summary>
        /// This is the report-layout version of table renumbering. It uses
        /// DataLocationReportRowStart and iColumnSTTReport, and it has no formula reset and no
        /// lettered labels. The column value is not checked, so iColumnSTTReport must be at least
        /// 1.
        /// </summary>
        public static void fpSpReindexingTableReport(SheetView sView, HTKKCMCTableInfo tableInfo)
        {
            try
            {
                for (int j = 0; j < tableInfo.RowsValues.Count; j++)
                {
                    if (tableInfo.CellTableReportSTT != null)
                    {
                        sView.Cells[tableInfo.Location.DataLocationReportRowStart + j - 1, tableInfo.iColumnSTTReport - 1].Text = tableInfo.CellTableReportSTT.Value + "." + (j + 1).ToString();
                    }
                    else
                        sView.Cells[tableInfo.Location.DataLocationReportRowStart + j - 1, tableInfo.iColumnSTTReport - 1].Text = (j + 1).ToString();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Fills the report layout from the sheet description. Static cells come first, then for
        /// each table its header cells, table number, data rows with visibility and sequence
        /// numbers, and footer cells. Static cells are written only when they have a CellReport;
        /// header and footer cells are written without that check. Errors are logged and rethrown.
        /// </summary>
        public static void fpSpBindDataReport(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                int i, j;

                //bind cac control kieu static
                for (i = 0; i < sInfo.StaticCells.Count; i++)
                {
                    if (sInfo.StaticCells[i].CellReport != null)
                        WinDoWorkEvent.SetCellExport(sView, sInfo.StaticCells[i].CellReport.RowIndex, sInfo.StaticCells[i].CellReport.ColIndex
                            , sInfo.StaticCells[i].Controltype, sInfo.StaticCells[i].Value, sInfo.StaticCells[i].DefaultValue, sInfo.SheetIndex,null);
                }

                for (i = 0; i < sInfo.Tables.Count; i++)
                {
                    int vTable = i;

                    // bind du lieu HEADER
                    if (sInfo.Tables[i].Header.StaticCells.Count > 0)
                    {
                        for (j = 0; j < sInfo.Tables[i].Header.StaticCells.Count; j++)
                        {
                            int vHeader = j;
                            WinDoWorkEvent.SetCellExport(sView, sInfo.Tables[i].Header.StaticCells[j].CellReport.RowIndex,
                                sInfo.Tables[i].Header.StaticCells[j].CellReport.ColIndex, sInfo.Tables[i].Header.StaticCells[j].Controltype,
                                sInfo.Tables[i].Header.StaticCells[j].Value, sInfo.Tables[i].Header.StaticCells[j].DefaultValue, sInfo.SheetIndex,null);
                        }

                        // The table's 1-based position is written only when the table has header
                        // cells and a report STT column. The 0-based row start - 1 is the same row
                        // that data row 0 uses below. If numbering runs for that row, this value
                        // is overwritten.
                        if (sInfo.Tables[i].iColumnSTTReport > 0)
                        {
                            if (sInfo.Tables[i].Location.DataLocationReportRowStart - 1 >= 0)
                                sView.Cells[sInfo.Tables[i].Location.DataLocationReportRowStart - 1,
                                        sInfo.Tables[i].iColumnSTTReport - 1].Value = (i + 1).ToString();
                        }
                    }
                    // bind DATA
                    string dataFiles = "05-1BK-QTT-TNCN33;05-2BK-QTT-TNCN33;05-3BK-QTT-TNCN33;05-DS-TNCN39;BC26/AC68;02TH95;01-1/BK-XSBHĐC31";
                    // A table takes the bulk path only when sheet name plus menu ID matches an
                    // entry in the list and the table has more than 500 rows. Layout and automatic
                    // calculation are suspended around that call and switched back on after it
                    // returns.
                    if (dataFiles.Split(';').Contains(sInfo.SheetName + WinSettings.ToKhaiInfo.MenuID)
                        && sInfo.Tables[i].RowsValues.Count > 500)
                    {
                        sView.FpSpread.SuspendLayout();
                        sView.AutoCalculation = false;
                        WinSpreadProcess.BindDataLargeReport(sView, sInfo, vTable, null);
                        sView.AutoCalculation = true;
                        sView.FpSpread.ResumeLayout();
                    }
                    else
                    {
                        for (j = 0; j < sInfo.Tables[i].RowsValues.Count; j++)
                        {
                            int vData = j;
                            // Only RowDisplay "1" shows the row. Any other value, including an
                            // empty one, hides it.
                            if (sInfo.Tables[i].RowsValues[j].RowDisplay == "1")
                                sView.Rows[sInfo.Tables[i].Location.DataLocationReportRowStart + j - 1].Visible = true;
                            else
                                sView.Rows[sInfo.Tables[i].Location.DataLocationReportRowStart + j - 1].Visible = false;

                            for (int k = 0; k < sInfo.Tables[i].RowsInfo.Cells.Count; k++)
                            {
                                int vCell = k;
                                // A cell is written only when its report column converts to a
                                // number greater than 0. SetCellExport receives start + j, while
                                // sheet indexing here uses start + j - 1.
                                if (ConvertHelpers.ConvertToDouble(sInfo.Tables[i].RowsInfo.Cells[k].CellReport.ColIndex) > 0)
                                {
                                    WinDoWorkEvent.SetCellExport(sView,
                                        sInfo.Tables[i].Location.DataLocationReportRowStart + j, sInfo.Tables[i].RowsInfo.Cells[k].CellReport.ColIndex,
                                        sInfo.Tables[i].RowsInfo.Cells[k].Controltype, sInfo.Tables[i].RowsValues[j].RowValue[k], sInfo.Tables[i].RowsInfo.Cells[k].DefaultValue,
                                        sInfo.SheetIndex, sInfo.Tables[i]);
                                }
                            }
                            // Sequence numbers are not written for menu "30", for menu "03" with
                            // data file "03_9_TD_TNDN", or for menu "J3". Every other case goes on
                            // to the numbering branch.
                            if (WinSettings.MenuID.Equals("30"))
                            {
                            }
                            else if (WinSettings.MenuID.Equals("03") && sInfo.DataFile == "03_9_TD_TNDN")
                            {
                            }
                            else if (WinSettings.MenuID.Equals("J3"))
                            {
                            }
                            else
                            {
                                // Numbering runs when iColumnSTTReport is -1 or more. With a
                                // prefix the label is like "2.3"; otherwise it is the plain
                                // 1-based row number.
                                if (sInfo.Tables[i].iColumnSTTReport > -1)
                                {
                                    if (sInfo.Tables[i].CellTableReportSTT != null)
                                    {
                                        sView.Cells[sInfo.Tables[i].Location.DataLocationReportRowStart + j - 1, sInfo.Tables[i].iColumnSTTReport - 1].Text = sInfo.Tables[i].CellTableReportSTT.Value + "." + (j + 1).ToString();
                                    }
                                    else
                                        sView.Cells[sInfo.Tables[i].Location.DataLocationReportRowStart + j - 1, sInfo.Tables[i].iColumnSTTReport - 1].Value = (j + 1).ToString();
                                }
                            }
                        }
                    }

                    //bind FOOTER
                    for (j = 0; j < sInfo.Tables[i].Footer.StaticCells.Count; j++)
                    {
                        // Footer cells are written after the data for each table, and the table
                        // description is passed along with them.
                        WinDoWorkEvent.SetCellExport(sView, sInfo.Tables[i].Footer.StaticCells[j].CellReport.RowIndex,
                            sInfo.Tables[i].Footer.StaticCells[j].CellReport.ColIndex, sInfo.Tables[i].Footer.StaticCells[j].Controltype,
                            sInfo.Tables[i].Footer.StaticCells[j].Value, sInfo.Tables[i].Footer.StaticCells[j].DefaultValue,
                            sInfo.SheetIndex, sInfo.Tables[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }
    }
}

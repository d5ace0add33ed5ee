/*
 * Applies FarPoint Spread cell types (text, number, currency, date, combo and checked combo) to
 * cells of a sheet and writes their first values, and loads the catalogue list and period date
 * range for the current tax period. Every cell helper takes 1-based row and column numbers and
 * subtracts one before indexing the sheet. Bounds and length limits come from an HTKKCMCValidate
 * object through GeneralFunctions. The catalogue and date helpers read the shared
 * WinSettings.TTPeriodInfo, so it must be filled in before they run. Each method catches its own
 * exceptions and logs them through HTKKFile.Log instead of rethrowing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Xml;
using FarPoint.Win.Spread;
using System.Text.RegularExpressions;
using TAX.HTKK.Business;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using HTKKDanhmuc;
using HTKKSerializer;
using System.Globalization;
using HTKK.Class;
using FarPoint.Win;
using System.Linq.Expressions;

namespace HTKK
{
    public partial class WinSpreadProcess
    {
        /// <summary>
        /// Swaps the cell's template type for an editable one. A missing type becomes word-wrapped
        /// text. A general type with a number format becomes a NumberCellType, and one with a date
        /// format becomes a plain DateTimeCellType. An existing date type is replaced by a fresh
        /// one, and any other type becomes text. Types are matched on the string their ToString
        /// returns. A general type with neither format is left as it is.
        /// </summary>
        public static void DefaultTableCellFomat(SheetView sView, int iRow, int iCol, string value, HTKKCMCValidate validate)
        {
            try
            {

                // iRow and iCol are 1-based, so row 1, column 1 reads Cells[0, 0].
                ICellType cellType = sView.Cells[iRow - 1, iCol - 1].CellType;
                if (cellType == null)
                {
                    TextCellType textCellType = new TextCellType();
                    textCellType.WordWrap = true;
                    textCellType.MaxLength = GeneralFunctions.getMaxLen(validate.MaxLen);
                    sView.Cells[iRow - 1, iCol - 1].CellType = textCellType;
                    return;
                }
                else
                {
                    // The branch depends on the exact text the cell type's ToString returns, so a
                    // type whose text differs falls through to the text branch.
                    if (cellType.ToString() == "GeneralCellType" )
                    {
                        GeneralCellType generalCellType = (GeneralCellType)sView.Cells[iRow - 1, iCol - 1].CellType;
                        NumberCellType numberCellType = new NumberCellType();
                        if (generalCellType.NumberFormat != null)
                        {
                            // A comma in the template's format string turns on the thousands
                            // separator. A format without one shows plain digits.
                            if (generalCellType.FormatString.IndexOf(',') != -1)
                            {
                                numberCellType.ShowSeparator = true;
                            }
                            else
                                numberCellType.ShowSeparator = false;
                            numberCellType.NegativeFormat = NegativeFormat.MinusSign;
                            // The bounds come from the validate strings through GeneralFunctions,
                            // while the decimal places are copied from the template's own number
                            // format.
                            numberCellType.MaximumValue = GeneralFunctions.getMaxNumber(validate.MaxValue);
                            numberCellType.MinimumValue = GeneralFunctions.getMinNumber(validate.MinValue);
                            numberCellType.DecimalPlaces = generalCellType.NumberFormat.NumberDecimalDigits;
                            sView.Cells[iRow - 1, iCol - 1].CellType = numberCellType;
                        }
                        else if (generalCellType.DateTimeFormat != null)
                        {
                            DateTimeCellType dateTimeCellType = new DateTimeCellType();
                            sView.Cells[iRow - 1, iCol - 1].CellType = dateTimeCellType;
                        }
                    }
                    else if (cellType.ToString() == "DateTimeCellType")
                    {
                        DateTimeCellType dateTimeCellType = new DateTimeCellType();
                        sView.Cells[iRow - 1, iCol - 1].CellType = dateTimeCellType;
                    }
                    else
                    {
                        TextCellType textCellType = new TextCellType();
                        textCellType.WordWrap = true;
                        textCellType.MaxLength = GeneralFunctions.getMaxLen(validate.MaxLen);
                        sView.Cells[iRow - 1, iCol - 1].CellType = textCellType;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Replaces the cell's type with word-wrapped text whatever type it had before. The length
        /// limit is taken from validate.MaxLen.
        /// </summary>
        public static void CellTextFomat(SheetView sView, int iRow, int iCol, string value, HTKKCMCValidate validate)
        {
            try
            {
                TextCellType textCellType = new TextCellType();
                textCellType.WordWrap = true;
                textCellType.MaxLength = GeneralFunctions.getMaxLen(validate.MaxLen);
                sView.Cells[iRow - 1, iCol - 1].CellType = textCellType;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Does the same type conversion as DefaultTableCellFomat, but reads the position and rules
        /// from an HTKKCMCCellInfo. Dates get a dd/MM/yyyy display format. A number cell also
        /// copies its formula back into cellInfo.Formula.
        /// </summary>
        public static void DefaultCellFomat(SheetView sView, HTKKCMCCellInfo cellInfo)
        {
            try
            {
                // The template's RowIndex and ColIndex are 1-based like the other helpers'
                // arguments.
                int iRow = cellInfo.CellTemplate.RowIndex;
                int iCol = cellInfo.CellTemplate.ColIndex;

                ICellType cellType = sView.Cells[iRow - 1, iCol - 1].CellType;
                if (cellType != null)
                {
                    // A cell that is already a NumberCellType enters this branch but leaves
                    // generalCellType null. Neither inner branch then runs, so the existing number
                    // type and its settings stay.
                    if (cellType.ToString() == "GeneralCellType" || cellType.ToString() == "NumberCellType")
                    {
                        GeneralCellType generalCellType = null;
                        if (cellType.ToString() == "GeneralCellType")
                        {
                            generalCellType = (GeneralCellType)sView.Cells[iRow - 1, iCol - 1].CellType;
                        }
                        NumberCellType numberCellType = new NumberCellType();
                        if (generalCellType != null && generalCellType.NumberFormat != null)
                        {
                            if (generalCellType.FormatString.IndexOf(',') != -1)
                            {
                                numberCellType.ShowSeparator = true;
                            }
                            else
                                numberCellType.ShowSeparator = false;
                            numberCellType.NegativeFormat = NegativeFormat.MinusSign;
                            numberCellType.MaximumValue = GeneralFunctions.getMaxNumber(cellInfo.Validate.MaxValue);
                            numberCellType.MinimumValue = GeneralFunctions.getMinNumber(cellInfo.Validate.MinValue);
                            numberCellType.DecimalPlaces = generalCellType.NumberFormat.NumberDecimalDigits;
                            sView.Cells[iRow - 1, iCol - 1].CellType = numberCellType;
                            // The formula is read after the type swap, so cellInfo holds whatever
                            // formula the cell has once it is a number cell.
                            cellInfo.Formula = sView.Cells[iRow - 1, iCol - 1].Formula;
                        }
                        else if (generalCellType != null && generalCellType.DateTimeFormat != null)
                        {
                            DateTimeCellType dateTimeCellType = new DateTimeCellType();
                            dateTimeCellType.UserDefinedFormat = "dd/MM/yyyy";
                            sView.Cells[iRow - 1, iCol - 1].CellType = dateTimeCellType;
                        }
                    }
                    else if (cellType.ToString() == "DateTimeCellType")
                    {
                        DateTimeCellType dateTimeCellType = new DateTimeCellType();
                        dateTimeCellType.UserDefinedFormat = "dd/MM/yyyy";
                        sView.Cells[iRow - 1, iCol - 1].CellType = dateTimeCellType;
                    }
                    else
                    {
                        TextCellType textCellType = new TextCellType();
                        textCellType.WordWrap = true;
                        textCellType.MaxLength = GeneralFunctions.getMaxLen(cellInfo.Validate.MaxLen);
                        sView.Cells[iRow - 1, iCol - 1].CellType = textCellType;
                    }
                }
                else
                {
                    // A cell with no type at all gets the same word-wrapped text type as the else
                    // branch above.
                    TextCellType textCellType = new TextCellType();
                    textCellType.WordWrap = true;
                    textCellType.MaxLength = GeneralFunctions.getMaxLen(cellInfo.Validate.MaxLen);
                    sView.Cells[iRow - 1, iCol - 1].CellType = textCellType;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Maps a digit-count string to the largest number with that many digits. For example "3"
        /// gives 999 and "14" gives 99999999999999. Any other text, including "15", an empty string
        /// or null, gives long.MaxValue, because a switch on a null string goes to default.
        /// </summary>
        public static long getNumberByMaxLen(string MaxLen)
        {
            long numDigit = 0;
            switch (MaxLen)
            {
                case "1": numDigit = 9; break;
                case "2": numDigit = 99; break;
                case "3": numDigit = 999; break;
                case "4": numDigit = 9999; break;
                case "5": numDigit = 99999; break;
                case "6": numDigit = 999999; break;
                case "7": numDigit = 9999999; break;
                case "8": numDigit = 99999999; break;
                case "9": numDigit = 999999999; break;
                case "10": numDigit = 9999999999; break;
                case "11": numDigit = 99999999999; break;
                case "12": numDigit = 999999999999; break;
                case "13": numDigit = 9999999999999; break;
                case "14": numDigit = 99999999999999; break;
                default: numDigit = long.MaxValue; break;
            }
            return numDigit;
        }

        /// <summary>
        /// Turns the cell into a number cell and fills it. A bound above 999999999999999 or below
        /// -999999999999999 (fifteen nines) hands the whole job to InsertCurrencyCell instead.
        /// Otherwise the default value sets the decimal places and separators. For "12.345" that is
        /// 3 places, "." as the decimal mark and "," for thousands. For "1,5" it is 1 place with
        /// "," as the decimal mark and "." for thousands.
        /// </summary>
        public static void InsertNumberCell(SheetView sView, int iRow, int iCol, string value, HTKKCMCValidate validate, string defaultValue)
        {
            try
            {
                // An empty MaxValue or MinValue is skipped, so only a bound that is present and
                // beyond fifteen nines redirects the call.
                if ((!(HTKKFormater.isNullString(validate.MaxValue)) && ConvertHelpers.ToNumber(validate.MaxValue, ".") > 999999999999999) || (!(HTKKFormater.isNullString(validate.MinValue)) && ConvertHelpers.ToNumber(validate.MinValue, ".") < -999999999999999))
                {
                    HTKK.WinSpreadProcess.InsertCurrencyCell(sView, iRow, iCol, value, validate, defaultValue);
                    return;
                }
                int decimalDigits = 0;

                NumberCellType cellNumber = new NumberCellType();
                cellNumber.ShowSeparator = true;
                cellNumber.NegativeFormat = NegativeFormat.MinusSign;
                // An empty default or "0" gives whole numbers, with "," as the decimal mark and
                // "." between thousands.
                if (HTKKFormater.isNullString(defaultValue) || defaultValue== "0")
                {
                    decimalDigits = 0;
                    cellNumber.DecimalSeparator = ",";
                    cellNumber.Separator = ".";
                }
                else
                {
                    // A "." is checked before a ",", so "1,234.5" counts digits after the last "."
                    // and gets 1 decimal place with "." as the decimal mark.
                    if (defaultValue.IndexOf(".") > -1)
                    {
                        // The count is the length of the text after the last dot, so trailing
                        // zeros count too: "3.50" gives 2 places.
                        decimalDigits = defaultValue.Substring(defaultValue.LastIndexOf(".") + 1).Length;
                        cellNumber.DecimalSeparator = ".";
                        cellNumber.Separator = ",";
                    }
                    else
                        if (defaultValue.IndexOf(",") > -1)
                        {
                            decimalDigits = defaultValue.Substring(defaultValue.LastIndexOf(",") + 1).Length;
                            cellNumber.DecimalSeparator = ",";
                            cellNumber.Separator = ".";
                        }
                }
                cellNumber.MinimumValue = GeneralFunctions.getMinNumber(validate.MinValue);
                cellNumber.MaximumValue = GeneralFunctions.getMaxNumber(validate.MaxValue);
                cellNumber.DecimalPlaces = decimalDigits;

                sView.Cells[iRow - 1, iCol - 1].CellType = cellNumber;
                // A value is written only when the cell has no formula; a formula cell keeps its
                // formula. The order is the given value, then the default, then "0".
                if (HTKKFormater.isNullString(sView.Cells[iRow - 1, iCol - 1].Formula))
                {
                    // Values pass through ConvertHelpers.ConvertToDouble1 and are stored as its
                    // ToString text, not as the raw input string.
                    if (!HTKKFormater.isNullString(value))
                        sView.Cells[iRow - 1, iCol - 1].Value = ConvertHelpers.ConvertToDouble1(value).ToString();
                    else
                        if (!HTKKFormater.isNullString(defaultValue))
                            sView.Cells[iRow - 1, iCol - 1].Value = ConvertHelpers.ConvertToDouble1(defaultValue).ToString();
                        else
                            sView.Cells[iRow - 1, iCol - 1].Value = "0";
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Uses the same rules as InsertNumberCell, but with a CurrencyCellType with the currency
        /// symbol hidden. InsertNumberCell calls it when the validate bounds go past fifteen
        /// digits. No negative format is set here, so the currency type's default applies.
        /// </summary>
        public static void InsertCurrencyCell(SheetView sView, int iRow, int iCol, string value, HTKKCMCValidate validate, string defaultValue)
        {
            try
            {
                int decimalDigits = 0;
                CurrencyCellType cellNumber = new CurrencyCellType();
                cellNumber.ShowSeparator = true;
                cellNumber.ShowCurrencySymbol = false;
                // The separator and decimal-place choice follows the same order as in
                // InsertNumberCell: empty or "0" first, then ".", then ",".
                if (HTKKFormater.isNullString(defaultValue) || defaultValue == "0")
                {
                    decimalDigits = 0;
                    cellNumber.DecimalSeparator = ",";
                    cellNumber.Separator = ".";
                }
                else
                {
                    if (defaultValue.IndexOf(".") > -1)
                    {
                        decimalDigits = defaultValue.Substring(defaultValue.LastIndexOf(".") + 1).Length;
                        cellNumber.DecimalSeparator = ".";
                        cellNumber.Separator = ",";
                    }
                    else
                        if (defaultValue.IndexOf(",") > -1)
                        {
                            decimalDigits = defaultValue.Substring(defaultValue.LastIndexOf(",") + 1).Length;
                            cellNumber.DecimalSeparator = ",";
                            cellNumber.Separator = ".";
                        }
                }
                cellNumber.MinimumValue = GeneralFunctions.getMinNumber(validate.MinValue);
                cellNumber.MaximumValue = GeneralFunctions.getMaxNumber(validate.MaxValue);
                cellNumber.DecimalPlaces = decimalDigits;

                sView.Cells[iRow - 1, iCol - 1].CellType = cellNumber;
                // As with number cells, a cell that already has a formula keeps it and gets no
                // value.
                if (HTKKFormater.isNullString(sView.Cells[iRow - 1, iCol - 1].Formula))
                {
                    if (!HTKKFormater.isNullString(value))
                        sView.Cells[iRow - 1, iCol - 1].Value = ConvertHelpers.ConvertToDouble1(value).ToString();
                    else
                        if (!HTKKFormater.isNullString(defaultValue))
                            sView.Cells[iRow - 1, iCol - 1].Value = ConvertHelpers.ConvertToDouble1(defaultValue).ToString();
                        else
                            sView.Cells[iRow - 1, iCol - 1].Value = "0";
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Sets up a number cell without a thousands separator for a period-type entry. The decimal
        /// places come from the optional parameter, 0 by default.
        /// </summary>
        public static void InsertQYear(SheetView sView, int iRow, int iCol, string value, HTKKCMCValidate validate, int decimalPlaces = 0)
        {
            try
            {
                NumberCellType cellNumber = new NumberCellType();
                cellNumber.ShowSeparator = false;
                cellNumber.NegativeFormat = NegativeFormat.MinusSign;

                cellNumber.DecimalSeparator = "";
                cellNumber.Separator = "....";

                cellNumber.MinimumValue = GeneralFunctions.getMinNumber(validate.MinValue);
                cellNumber.MaximumValue = GeneralFunctions.getMaxNumber(validate.MaxValue);
                cellNumber.DecimalPlaces = decimalPlaces;

                // The type is set before the value so the value is shown under the new number
                // format.
                sView.Cells[iRow - 1, iCol - 1].CellType = cellNumber;

                // Unlike the other insert helpers, the value is written as given, with no formula
                // check and no default or "0" when it is empty.
                sView.Cells[iRow - 1, iCol - 1].Value = value;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Puts a checked combo box into the cell, with the dictionary's values as options, and
        /// registers the dictionary in the shared GeneralFunctions.dicDms. With deleteText it also
        /// clears the cell, the linked table cell inside the merged span, and any static cell whose
        /// selected-value position is this cell.
        /// </summary>
        public static void WinInsertComboxCheckboxEdit(FarPoint.Win.Spread.SheetView sView, int iRow, int iCol, Dictionary<string, string> dicValues, string controltype = "", bool deleteText = true, HTKKCMCSheetInfo sInfo = null)
        {
            try
            {
                HTKK.Class.CheckedComboBoxCellType cellType = new HTKK.Class.CheckedComboBoxCellType
                {
                    Options = dicValues.Values.ToArray()
                };
                sView.Cells[iRow - 1, iCol - 1].CellType = cellType;
                // The key joins the control type and the 0-based column. For example, controltype
                // "DM" at column 3 gives "DM_2".
                string maDanhMuc = controltype + "_" + ((iCol - 1).ToString());
                // Only the first dictionary for a key is stored. A later call with the same key
                // keeps the earlier dictionary in dicDms, even though the cell shows the new
                // options.
                if (!GeneralFunctions.dicDms.ContainsKey(maDanhMuc))
                {
                    GeneralFunctions.dicDms.Add(maDanhMuc, dicValues);
                }

                if (deleteText)
                {
                    sView.Cells[iRow - 1, iCol - 1].Text = "";
                    if (sInfo != null)
                    {
                        foreach (HTKKCMCTableInfo table in sInfo.Tables)
                        {
                            // Finds the table cell whose ExCellTemplate sits at this row and
                            // column. Both sides subtract one, so the match is on equal 1-based
                            // positions.
                            var cell = table.RowsInfo.Cells.Find(x => (x.ExCellTemplate.RowIndex - 1) == iRow - 1 && (x.ExCellTemplate.ColIndex - 1) == iCol - 1);
                            if (cell != null)
                            {
                                // Takes the first cell in the same row info whose ExCellTemplate
                                // column falls in [ColIndex, ColIndex + ColMerge). For ColIndex 4
                                // and ColMerge 3 that is columns 4 to 6. Its text is cleared at
                                // its CellTemplate column on this sheet row.
                                var fcell = table.RowsInfo.Cells.Find(x => x.ExCellTemplate.ColIndex >= cell.ExCellTemplate.ColIndex && x.ExCellTemplate.ColIndex < cell.ExCellTemplate.ColIndex + cell.CellTemplate.ColMerge);
                                if (fcell != null)
                                {
                                    sView.Cells[iRow - 1, fcell.CellTemplate.ColIndex - 1].Text = "";
                                }
                            }
                        }

                        // Static cells without a CellSelectedValue are skipped. For a match, both
                        // the sheet text and the stored Value are cleared so the two stay in step.
                        var scell = sInfo.StaticCells.Find(x => x.CellSelectedValue != null && (x.CellSelectedValue.RowIndex - 1) == iRow - 1 && (x.CellSelectedValue.ColIndex - 1) == iCol - 1);
                        if (scell != null)
                        {
                            sView.Cells[scell.CellSelectedValue.RowIndex - 1, scell.CellSelectedValue.ColIndex - 1].Text = "";
                            scell.CellSelectedValue.Value = "";
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Puts a plain combo box into the cell and clears its text. Row or column numbers below 1
        /// are ignored without error. The drop-down shows up to 10 rows and is 500 wide.
        /// </summary>
        public static void WinInsertCombox(SheetView sView, int iRow, int iCol, string[] Values)
        {
            try
            {
                if (iCol >= 1 && iRow >= 1)
                {
                    ComboBoxCellType cellType = new ComboBoxCellType();
                    cellType.Items = Values;

                    cellType.MaxDrop = 10;
                    cellType.ListWidth = 500;

                    sView.Cells[iRow - 1, iCol - 1].CellType = cellType;
                    sView.Cells[iRow - 1, iCol - 1].Text = "";
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Builds a code-to-name list for the current period's catalogue. It works out the period's
        /// first month, picks the catalogue file for that date, then reads either a serialized
        /// catalogue or an XML one. It returns null if any step throws, including a duplicate code,
        /// because Dictionary.Add throws on a repeated key.
        /// </summary>
        public static Dictionary<string, string> DMTaiNguyen()
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                DateTime tuNgay;
                string dmFil = "";
                int thang = 0;
                // The period's first month: the month itself for "M", quarter q gives month q*3-2
                // (quarter 2 gives 4), and a year gives 12. Any other period type leaves thang at
                // 0, the DateTime constructor throws, and the method returns null.
                if ((WinSettings.TTPeriodInfo.KieuKy == "M"))
                {
                    thang = int.Parse(WinSettings.TTPeriodInfo.Thang);
                }
                else if ((WinSettings.TTPeriodInfo.KieuKy == "Q"))
                {
                    thang = (int.Parse(WinSettings.TTPeriodInfo.Quy) * 3 - 2);
                }
                else if ((WinSettings.TTPeriodInfo.KieuKy == "Y"))
                {
                    thang = 12;
                }
                int nam = int.Parse(WinSettings.TTPeriodInfo.Nam);
                tuNgay = new DateTime(nam, thang, 1);

                // For yearly periods in the years listed below, the first catalogue file name from
                // GetCatalogueFileName has one name part replaced by another. Other years and
                // other period types use that name unchanged.
                if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                {
                    string nam1 = WinSettings.TTPeriodInfo.Nam;
                    if (nam1.Equals("2008"))
                    {
                        dmFil = GeneralFunctions.GetCatalogueFileName(tuNgay)[0].Replace("Catalogue_052008_01", "CatalogueQTTN_2008_01");
                    }
                    else if (nam1.Equals("2010"))
                    {
                        dmFil = GeneralFunctions.GetCatalogueFileName(tuNgay)[0].Replace("Catalogue_072010_01", "CatalogueQTTN_2010_01");
                    }
                    else if (nam1.Equals("2014"))
                    {
                        dmFil = GeneralFunctions.GetCatalogueFileName(tuNgay)[0].Replace("Catalogue_022014_01", "CatalogueQTTN_2014_01");
                    }
                    else if (nam1.Equals("2016"))
                    {
                        dmFil = GeneralFunctions.GetCatalogueFileName(tuNgay)[0].Replace("Catalogue_072016_01", "CatalogueQTTN_2016_01");
                    }
                    else if (nam1.Equals("2019"))
                    {
                        dmFil = GeneralFunctions.GetCatalogueFileName(tuNgay)[0].Replace("Catalogue_012019_01", "Catalogue_092019_01");
                    }
                    else
                    {
                        dmFil = GeneralFunctions.GetCatalogueFileName(tuNgay)[0];
                    }
                }
                else
                {
                    dmFil = GeneralFunctions.GetCatalogueFileName(tuNgay)[0];
                }

                // Reads the file with the HTKKSerializer when isGetDmMoi returns true for the
                // start date and "23", or for a yearly period of the year tested here. Only items
                // whose code is exactly "V5" are added.
                if (isGetDmMoi(tuNgay, "23") || (WinSettings.TTPeriodInfo.Nam.Equals("2019") && WinSettings.TTPeriodInfo.KieuKy == "Y"))
                {
                    var htkkSerializer = new Serializer();
                    var str = System.IO.File.ReadAllText(dmFil);
                    var dm = htkkSerializer.Deserialize<HTKKDanhmuc.danhmuc>(str);
                    // A null or empty catalogue leaves the dictionary empty and it is returned as
                    // is.
                    if (dm != null && dm.items.Count > 0)
                    {
                        List<HTKKDanhmuc.item> items = dm.items;
                        for (int i = 0; i < items.Count; i++)
                        {
                            HTKKDanhmuc.item item = items[i];
                            string[] ms = new[] { item.id, item.ma, item.ten, item.dvt, item.thuesuat, "0", "1" };
                            {
                                var id = ms[0];
                                var ma = ms[1];
                                var ten = ms[2];
                                if (ma.Equals("V5"))
                                {
                                    dic.Add(ma, ten);
                                }

                            }
                        }
                    }
                }
                else
                {
                    XmlDocument doc = new XmlDocument();
                    // Setting XmlResolver to null stops XmlDocument from resolving external
                    // resources named in the file.
                    doc.XmlResolver = null;
                    doc.Load(dmFil);
                    XmlNodeList nodeList = doc.GetElementsByTagName("Cell");
                    foreach (XmlNode xmlNode in nodeList)
                    {
                        // Each Cell's Value attribute is split on "###". The first part is read as
                        // a number, the second is the code and the third is the name. Fewer than
                        // three parts, or a missing Value attribute, throws and the method returns
                        // null.
                        string si = xmlNode.Attributes["Value"].Value;
                        var seperatedItems = Regex.Split(si, "###");
                        var column1 = seperatedItems[0];
                        string ma = seperatedItems[1];
                        string ten = seperatedItems[2];
                        // Only rows whose last part is "1" are kept.
                        if (seperatedItems[seperatedItems.Length - 1].Equals("1"))
                        {

                            // This condition comes down to: number at least 404 with a code
                            // starting "07", or number exactly 469, or number below 404 with a
                            // code starting "09". For example, "410###07AB###…###1" is kept and
                            // "410###09AB###…###1" is not. A code shorter than two characters
                            // makes Substring throw when it is reached.
                            if (!(!(ConvertHelpers.ConvertToInt(column1, 0) >= 404 && ma.Substring(0, 2).Equals("07")) && !(ConvertHelpers.ConvertToInt(column1, 0) == 469) && !(ConvertHelpers.ConvertToInt(column1, 0) < 404 && ma.Substring(0, 2).Equals("09"))))
                            {
                                dic.Add(ma, ten);
                            }

                        }
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the start and end of the current period as a two-item array, read from
        /// WinSettings.TTPeriodInfo and parsed as dd/MM/yyyy. A period type other than "M", "Y",
        /// "D" or "Q" leaves both items at default(DateTime). Any parse failure returns null.
        /// </summary>
        public static DateTime[] getTuNgayDenNgay(string kieuKy)
        {
            DateTime[] tuDenNgay = new DateTime[2];
            try
            {
                DateTime tuNgay;
                string strTuNgay = "";
                string nam = WinSettings.TTPeriodInfo.Nam;
                string thang, quy;
                if (kieuKy == "M")
                {
                    thang = WinSettings.TTPeriodInfo.Thang;
                    tuNgay = DateTime.ParseExact("01/" + thang + "/" + nam, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                    tuDenNgay[0] = tuNgay;

                    // The month's last day is found by going to the first of the next month and
                    // stepping back one day. For month "04" the range is the 1st to the 30th.
                    DateTime d2 = new DateTime(tuNgay.Year, tuNgay.Month, 1);
                    d2 = d2.AddMonths(1);
                    tuNgay = d2.AddDays(-1);
                    tuDenNgay[1] = tuNgay;
                }
                else if (kieuKy == "Y")
                {
                    // The yearly start is the explicit TuNgay if present, else the first day of
                    // TuThang (given as month/year), else January 1 of Nam.
                    strTuNgay = WinSettings.TTPeriodInfo.TuNgay;
                    if (!HTKKFormater.isNullString(strTuNgay))
                    {
                        tuNgay = DateTime.ParseExact(strTuNgay, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        strTuNgay = WinSettings.TTPeriodInfo.TuThang;
                        if (!HTKKFormater.isNullString(strTuNgay))
                        {
                            tuNgay = DateTime.ParseExact("01/" + strTuNgay, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                        }
                        else
                        {
                            tuNgay = DateTime.ParseExact("01/01/" + nam, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                        }
                    }
                    tuDenNgay[0] = tuNgay;

                    // The yearly end is the explicit DenNgay if present, else the last day of
                    // DenThang, else December 31 of Nam, worked out as the day before the next
                    // month starts.
                    strTuNgay = WinSettings.TTPeriodInfo.DenNgay;
                    if (!HTKKFormater.isNullString(strTuNgay))
                    {
                        tuNgay = DateTime.ParseExact(strTuNgay, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        strTuNgay = WinSettings.TTPeriodInfo.DenThang;
                        if (!HTKKFormater.isNullString(strTuNgay))
                        {
                            tuNgay = DateTime.ParseExact("01/" + strTuNgay, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                            DateTime d2 = new DateTime(tuNgay.Year, tuNgay.Month, 1);
                            d2 = d2.AddMonths(1);
                            tuNgay = d2.AddDays(-1);
                        }
                        else
                        {
                            tuNgay = DateTime.ParseExact("01/12/" + nam, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                            DateTime d2 = new DateTime(tuNgay.Year, tuNgay.Month, 1);
                            d2 = d2.AddMonths(1);
                            tuNgay = d2.AddDays(-1);
                        }
                    }
                    tuDenNgay[1] = tuNgay;
                }
                else if (kieuKy == "D")
                {
                    // A daily period starts and ends on the same date, built from Ngay, Thang and
                    // Nam.
                    string ngay = WinSettings.TTPeriodInfo.Ngay;
                    thang = WinSettings.TTPeriodInfo.Thang;

                    tuNgay = DateTime.ParseExact(ngay + "/" + thang + "/" + nam, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                    tuDenNgay[0] = tuNgay;
                    tuDenNgay[1] = tuNgay;
                }
                else if(kieuKy == "Q")
                {
                    // Explicit quarter dates are used only when both TuNgay and DenNgay are set.
                    // Otherwise the quarter's first and last days come from GeneralFunctions, with
                    // a quarter or year that cannot be read turned into 0.
                    if (!HTKKFormater.isNullString(WinSettings.TTPeriodInfo.TuNgay)&&!HTKKFormater.isNullString(WinSettings.TTPeriodInfo.DenNgay))
                    {
                        tuNgay = DateTime.ParseExact(WinSettings.TTPeriodInfo.TuNgay, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                        tuDenNgay[0] = tuNgay;

                        tuNgay = DateTime.ParseExact(WinSettings.TTPeriodInfo.DenNgay, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                        tuDenNgay[1] = tuNgay;
                    }
                    else
                    {
                        quy = WinSettings.TTPeriodInfo.Quy;
                        tuNgay = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(quy, 0), ConvertHelpers.ConvertToInt(nam, 0), 1, 1);
                        tuDenNgay[0] = tuNgay;
                        tuNgay = GeneralFunctions.GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(quy, 0), ConvertHelpers.ConvertToInt(nam, 0), 1, 1);
                        tuDenNgay[1] = tuNgay;
                    }
                }
                return tuDenNgay;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
    }
}

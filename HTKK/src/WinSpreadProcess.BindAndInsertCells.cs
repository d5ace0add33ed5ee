/*
 * Moves values into FarPoint Spread sheet cells and gives those cells their editor types for a
 * form. Callers pass 1-based row and column numbers, and the methods subtract one before indexing
 * sView.Cells. fpSpFormatTableCell sets a cell up from its template info, choosing a combo list, a
 * text editor or a mask editor from a control-type code. fpSpBindDataCell later writes a value
 * into the cell, chosen by a style code, and several codes ("5", "6", "7", "100" to "103") appear
 * in both methods. The Insert* helpers install mask, text, checkbox or button cell types and are
 * called from both paths. Most methods log exceptions through HTKKFile.Log and return normally,
 * while fpSpBindDataCellReport logs and then rethrows.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinSpreadProcess
    {
        /// <summary>
        /// Writes one value into the cell at 1-based (iRow, iCol), and the style code decides how
        /// it is stored: as a bool, as raw text, as a double, or through one of the mask helpers
        /// below. Unlisted codes fall to the default branch, which looks at the cell's current
        /// editor type. When the written value is non-empty, the row height is refit afterwards.
        /// Any exception is logged and swallowed, so callers get no signal that a cell was not
        /// filled.
        /// </summary>
        public static void fpSpBindDataCell(SheetView sView, int iRow, int iCol, string style, string values)
        {
            try
            {
                // Trimming happens before every branch, so " 12/2023 " and "12/2023" bind the same
                // way; a null value stays null.
                if (!string.IsNullOrEmpty(values)) values = values.Trim();
                // A row or column of 0 or below skips the whole method, including the row-height
                // step, and nothing is logged.
                if (iRow > 0 && iCol > 0)
                {
                    switch (style)
                    {
                        case "2":
                            // Checkbox style: "TRUE" or "X" in any letter case, or exactly "1",
                            // stores true; any other text, including "0" or "yes", stores false.
                            if (values.ToUpper() == "TRUE" || values.ToUpper() == "X" || values == "1")
                                sView.Cells[iRow - 1, iCol - 1].Value = true;
                            else sView.Cells[iRow - 1, iCol - 1].Value = false;
                            break;

                        // Codes "7", "101", "102", "6", "103", "5" and "100" all put the string
                        // into Text unchanged. Unlike the date and default branches, they leave
                        // any formula on the cell in place.
                        case "7":
                            sView.Cells[iRow - 1, iCol - 1].Text = values;
                            break;

                        case "101":
                            sView.Cells[iRow - 1, iCol - 1].Text = values;
                            break;

                        case "102":
                            sView.Cells[iRow - 1, iCol - 1].Text = values;
                            break;

                        case "6":
                            sView.Cells[iRow - 1, iCol - 1].Text = values;
                            break;

                        case "103":
                            sView.Cells[iRow - 1, iCol - 1].Text = values;
                            break;

                        case "5":
                            sView.Cells[iRow - 1, iCol - 1].Text = values;
                            break;

                        case "100":
                            sView.Cells[iRow - 1, iCol - 1].Text = values;
                            break;

                        case "14":
                            {
                                // The formula is dropped only when the cell is editable and a
                                // non-empty value arrives, so the typed date replaces a computed
                                // one. An empty value or a locked cell keeps its formula.
                                if (!sView.Cells[iRow - 1, iCol - 1].Locked && !string.IsNullOrEmpty(values))
                                {
                                    if (!string.IsNullOrEmpty(sView.Cells[iRow - 1, iCol - 1].Formula))
                                    {
                                        sView.Cells[iRow - 1, iCol - 1].ResetFormula();
                                    }
                                }
                                // This call runs for every value, empty ones included, so the date
                                // mask is installed even when nothing is written.
                                InsertDateCell(sView, iRow, iCol, values);
                                break;
                            }

                        case "33":
                            // Empty input is stored as the value itself (null or ""), which leaves
                            // the cell blank instead of showing 0.
                            if (string.IsNullOrEmpty(values))
                            {
                                sView.Cells[iRow - 1, iCol - 1].Value = values;
                            }

                            else
                            {
                                // Non-empty input is parsed to a double by
                                // ConvertHelpers.ConvertToDouble, so the cell holds a number
                                // rather than text.
                                sView.Cells[iRow - 1, iCol - 1].Value = ConvertHelpers.ConvertToDouble(values);
                            }
                            break;

                        case "19":
                            // Month/year style: InsertMonthYearCell reformats the value and blanks
                            // the cell when the reformat yields nothing.
                            InsertMonthYearCell(sView, iRow, iCol, values);
                            break;
                        case "104":
                            {
                                // The formula rule is the same as for the date style: an editable
                                // cell that receives a non-empty value loses its formula before
                                // the day/month mask is applied.
                                if (!sView.Cells[iRow - 1, iCol - 1].Locked && !string.IsNullOrEmpty(values))
                                {
                                    if (!string.IsNullOrEmpty(sView.Cells[iRow - 1, iCol - 1].Formula))
                                    {
                                        sView.Cells[iRow - 1, iCol - 1].ResetFormula();
                                    }
                                }
                                InsertDayMonthCell(sView, iRow, iCol, values);
                                break;
                            }

                        case "109":
                            // Year style: the value is written as given under a four-digit mask.
                            InsertYearCell(sView, iRow, iCol, values);
                            break;

                        default:
                            {
                                // Formula clearing follows the same locked/non-empty rule as the
                                // date styles above.
                                if (!sView.Cells[iRow - 1, iCol - 1].Locked && !string.IsNullOrEmpty(values))
                                {
                                    if (!string.IsNullOrEmpty(sView.Cells[iRow - 1, iCol - 1].Formula))
                                    {
                                        sView.Cells[iRow - 1, iCol - 1].ResetFormula();
                                    }
                                }
                                // The editor is identified by its runtime class name. Only cells
                                // whose type is exactly NumberCellType or CurrencyCellType get a
                                // numeric Value; a subclass with another name, or a cell with no
                                // CellType, takes the text path.
                                if (sView.Cells[iRow - 1, iCol - 1].CellType != null
                                    && (sView.Cells[iRow - 1, iCol - 1].CellType.GetType().Name == "NumberCellType"
                                    || sView.Cells[iRow - 1, iCol - 1].CellType.GetType().Name == "CurrencyCellType"))
                                    {
                                        sView.Cells[iRow - 1, iCol - 1].Value = ConvertHelpers.ConvertToDouble(values);
                                }
                                else
                                {
                                    // Every other editor type, or none at all, receives the
                                    // trimmed string as display text.
                                    sView.Cells[iRow - 1, iCol - 1].Text = values;
                                }

                                break;
                            }
                    }
                    // The refit runs only after a non-empty value, since new text can change the
                    // height the row needs; empty values leave the row as it was.
                    if (!string.IsNullOrEmpty(values))
                    {
                        var spreadRow = sView.Rows[iRow - 1];
                        var cpH = spreadRow.GetPreferredHeight();
                        // A 5-unit tolerance stops small resizes. With a preferred height of 27, a
                        // row of 20 is below 22 and becomes 27, while a row of 24 or 31 stays as
                        // it is.
                        if (spreadRow.Height < cpH - 5 || spreadRow.Height > cpH + 5) spreadRow.Height = cpH;
                    }
                }
                
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Report variant of the binder, with no trimming, no editor changes and no row refit. For
        /// checkbox style "2", the value "true" in any case becomes the mark "x" and anything else
        /// becomes an empty string; every other style stores the string as Value.
        /// </summary>
        public static void fpSpBindDataCellReport(SheetView sView, int iRow, int iCol, string style, string values)
        {
            try
            {
                if (iRow > 0 && iCol > 0)
                {
                    switch (style)
                    {
                        case "2":
                            // A null value makes ToLower throw, which goes to the logging block
                            // below.
                            if (values.ToLower() == "true")
                            {
                                sView.Cells[iRow - 1, iCol - 1].Value = "x";
                            }
                            else
                                sView.Cells[iRow - 1, iCol - 1].Value = "";

                            break;
                        default:
                            sView.Cells[iRow - 1, iCol - 1].Value = values;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // Unlike the other methods in this class, this one rethrows the exception after
                // logging it, so the caller has to handle it.
                throw ex;
            }
        }

        /// <summary>
        /// Stores the string as the cell's Value with no bounds check and no conversion. A row or
        /// column of 0 leads to an indexing exception, which is logged and swallowed.
        /// </summary>
        public static void fpSpBindDataCellControl(SheetView sView, int iRow, int iCol, string style, string values)
        {
            try
            {
                sView.Cells[iRow - 1, iCol - 1].Value = values;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Prepares one template cell before data is bound. The row is the template's data start
        /// row and the column comes from CellTemplate.ColIndex, both 1-based. Most control-type
        /// codes attach a combo whose list comes from HTKKWinDictionaryDiaDanh, from a DM* method
        /// or from GetDanhMuc with a lookup name. Code "0" makes a text cell, and code "2" or short
        /// unknown codes go to fpSpFormatTableCellTemplate.
        /// </summary>
        public static void fpSpFormatTableCell(SheetView sView, int iDataLocationTemplateRowStart, HTKKCMCTableCellInfo cellInfo)
        {
            try
            {
                int iRow = iDataLocationTemplateRowStart;
                int iCol = cellInfo.CellTemplate.ColIndex;
                
                string controlType = cellInfo.Controltype;
                string cellValue = cellInfo.CellTemplate.Value;
                string defaultValue = cellInfo.DefaultValue;
                HTKKCMCValidate validate = cellInfo.Validate;
                // A validation whose default color is still Color.Black takes the cell's current
                // background color instead, so ColorDefault holds the color the cell had when it
                // was formatted.
                if (cellInfo.Validate.ColorDefault == Color.Black)  cellInfo.Validate.ColorDefault = sView.Cells[iRow - 1, iCol - 1].BackColor;
                switch (controlType)
                {
                    case "3":
                        // Codes "3", "4" and "25" go through WinInsertComboxKey; the other list
                        // codes use WinInsertCombox.
                        WinInsertComboxKey(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.QuanHe);
                        break;
                    case "4":
                        WinInsertComboxKey(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.QuocTich);
                        break;
                    case "5":
                        // The province list depends on the current menu: these six menu IDs get
                        // TinhTP_VN, and every other menu gets TinhTP.
                        if (WinSettings.MenuID == "G1" || WinSettings.MenuID == "G4" || WinSettings.MenuID == "N5" || WinSettings.MenuID == "H5" ||
                            WinSettings.MenuID == "O7" || WinSettings.MenuID == "P5")
                        {
                            WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.TinhTP_VN);
                        }
                        else
                        {
                            WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.TinhTP);
                        }
                        break;
                    case "103":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.dicThueTinh.Keys.ToArray());
                        break;
                    case "100":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.dicTinhTPMoi.Keys.ToArray());
                        break;
                    case "6":
                        // Codes "6" and "7" read the entry under the "ALL" key of their
                        // dictionaries rather than a key taken from another cell.
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.dicQuanHuyenByTinhTP["ALL"]);
                        break;
                    case "7":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.dicPhuongXaByQuanHuyen["ALL"]);
                        break;
                    case "101":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.getDanhMucPhuongXaMoi(""));
                        break;
                    case "102":
                        // The list is built from the Ten property of each coQuanThus entry, in
                        // their stored order.
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.coQuanThus.Select(x => x.Ten).ToArray());
                        break;
                    case "8":
                        // Codes "8" and "9" go through GeneralFunctions.InsertCombobox with a
                        // false flag instead of WinInsertCombox.
                        GeneralFunctions.InsertCombobox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.getAllTextCqtCucMoi(), false);
                        break;
                    case "9":
                        GeneralFunctions.InsertCombobox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.getAllTextCqtChiCucMoi(), false);
                        break;
                    case "10":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.LyDoGiaHan);
                        break;
                    case "54":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.GioiTinh);
                        break;
                    case "55":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.LoaiGiayToTuyThan);
                        break;
                    case "64":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.LinhVucHD);
                        break;
                    case "61":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.NoiCap);
                        break;
                    case "11":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.DMNganhNgheCoDoanhThuCaoNhat);
                        break;
                    case "12":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.PhuongPhapXacDinhGia);
                        break;
                    case "25":
                        WinInsertComboxKey(sView, iRow, iCol, DMLoaiTemRuou());
                        break;
                    case "28":
                        WinInsertCombox(sView, iRow, iCol, DMGhiChuTemRuou());
                        break;
                    case "73":
                        WinInsertCombox(sView, iRow, iCol, DMLoaiTienTe());
                        break;
                    case "80":
                        WinInsertCombox(sView, iRow, iCol, DMThueSuat());
                        break;
                    case "81":
                        WinInsertCombox(sView, iRow, iCol, DMLoaiDat());
                        break;
                    case "82":
                        WinInsertCombox(sView, iRow, iCol, DMHangDat());
                        break;
                    case "87":
                        WinInsertCombox(sView, iRow, iCol, DMNnkdNtnn());
                        break;
                    case "89":
                        WinInsertCombox(sView, iRow, iCol, DMLoaiTienDk());
                        break;
                    case "20":
                        // From here on, most combo lists come from GetDanhMuc, called with the
                        // lookup name as a string.
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMKhoangSan"));
                        break;
                    case "62":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMKSBVMT"));
                        break;
                    case "21":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMDonVi"));
                        break;
                    case "41":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMTTDBDonVi"));
                        break;
                    case "32":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMHoaDon"));
                        break;
                    case "76":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMHoaDonDT"));
                        break;
                    case "34":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetHTHoaDon"));
                        break;
                    case "35":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMThueBVMT"));
                        break;
                    case "36":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMThan"));
                        break;
                    case "71":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMXangDau"));
                        break;
                    case "37":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMNganhNgheKD"));
                        break;
                    case "38":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMNhomNganhNgheKD"));
                        break;
                    case "39":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMThueTieuThuDB"));
                        break;
                    case "42":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDichVuThueTieuThuDB"));
                        break;
                    case "40":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMBienLaiPhi"));
                        break;
                    case "46":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMHopDong"));
                        break;
                    case "68":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMHopDong1"));
                        break;
                    case "69":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetPhuongXaTheoCQT"));
                        break;
                    case "72":
                        WinInsertCombox(sView, iRow, iCol, DMMo());
                        break;
                    case "86":
                        WinInsertCombox(sView, iRow, iCol, DMPHLPNG(""));
                        break;
                    case "44":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMMucDich"));
                        break;
                    case "45":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMTrangThai"));
                        break;
                    case "43":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMLoaiThongTinThayDoi"));
                        break;
                    case "58":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMLoaiThongTinThayDoiBLP"));
                        break;
                    case "59":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMMucLePhiMonBaiCT22"));
                        break;
                    case "60":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMMucLePhiMonBaiCT23"));
                        break;
                    case "47":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMGhiChu"));
                        break;
                    case "0":
                        // Gives the cell a text editor whose length limit comes from the
                        // validation. The template value is not shown, because InsertTextCell sets
                        // the text to empty.
                        InsertTextCell(sView, iRow, iCol, cellValue, validate);
                        break;
                    case "2":
                        fpSpFormatTableCellTemplate(sView, iRow, iCol, controlType, cellValue, validate, defaultValue);
                        break;
                    default:
                        // Codes longer than three characters are checked for the "DC_" prefix;
                        // shorter or empty codes go to the template formatter instead.
                        if (!string.IsNullOrEmpty(controlType) && controlType.Length > 3)
                        {
                            // "DC_" codes without "_M_" get a single-choice combo from
                            // GetDMDungChung. Codes with "_M_", such as "DC_M_X", get the
                            // checkbox-edit combo, which also receives the code. A longer code
                            // without the prefix, such as "ABCD", matches neither test, and the
                            // cell is left unformatted.
                            if (controlType.Substring(0, 3) == "DC_" && controlType.IndexOf("_M_") < 0)
                            {
                                WinInsertCombox(sView, iRow, iCol, GetDMDungChung(controlType));
                            }
                            if (controlType.Substring(0, 3) == "DC_" && controlType.IndexOf("_M_") >= 0)
                            {
                                WinInsertComboxCheckboxEdit(sView, iRow, iCol, GetDMDungChung(controlType), controlType);
                            }
                        }
                        else
                            fpSpFormatTableCellTemplate(sView, iRow, iCol, controlType, cellValue, validate, defaultValue);

                        break;
                }
                // The row height is refit with the same 5-unit tolerance used in fpSpBindDataCell,
                // here on every call whatever the control type.
                var spreadRow = sView.Rows[iRow];
                var cpH = spreadRow.GetPreferredHeight();
                if (spreadRow.Height < cpH - 5 || spreadRow.Height > cpH + 5) spreadRow.Height = cpH;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Turns the cell into a flat push button: not two-state, with no shadow and blue text.
        /// </summary>
        public static void InsertButton(SheetView sView, int iRow, int iCol, string strCaption)
        {
            try
            {
                ButtonCellType _buttoncelltype = new ButtonCellType();
                _buttoncelltype.TwoState = false;
                // A caption that carries the "TaiBangKe" marker has it removed and the rest shown,
                // so "TaiBangKeOpen" shows "Open". For any other caption, the cell's current text
                // becomes the button label instead of the argument.
                if (strCaption.Contains("TaiBangKe"))
                {
                    strCaption = strCaption.Replace("TaiBangKe", "");
                }
                else
                {
                    strCaption = sView.Cells[iRow - 1, iCol - 1].Text;
                }
                _buttoncelltype.Text = strCaption;
                _buttoncelltype.ShadowSize = 0;
                _buttoncelltype.TextColor = Color.Blue;
                sView.Cells[iRow - 1, iCol - 1].CellType = _buttoncelltype;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Installs a checkbox editor and stores the given string as its Value; how the checkbox
        /// reads that string is left to the Spread control.
        /// </summary>
        public static void InsertCheckbox(SheetView sView, int iRow, int iCol, string value)
        {
            try
            {
                CheckBoxCellType _checkBoxCellType = new CheckBoxCellType();

                sView.Cells[iRow - 1, iCol - 1].CellType = _checkBoxCellType;
                sView.Cells[iRow - 1, iCol - 1].Value = value;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Report form of a checkbox: the cell shows "x" only for the exact string "True". "true",
        /// "1" or "X" give an empty cell, unlike the case-insensitive test in
        /// fpSpBindDataCellReport.
        /// </summary>
        public static void InsertCheckboxReport(SheetView sView, int iRow, int iCol, string value)
        {
            try
            {
                if (value == "True")
                {
                    sView.Cells[iRow - 1, iCol - 1].Text = "x";
                }
                else
                    sView.Cells[iRow - 1, iCol - 1].Text = "";

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Installs a dd/mm/yyyy mask editor, with '.' as the character shown in unfilled
        /// positions, and then writes the date.
        /// </summary>
        public static void InsertDateCell(SheetView sView, int iRow, int iCol, string value)
        {
            try
            {
                // HTKKFormater.toDateDDMMYYYY tries to reformat the input; when it returns text
                // that isNullString does not treat as empty, that text is shown.
                var txtValue = HTKKFormater.toDateDDMMYYYY(value, false);
                if (!HTKKFormater.isNullString(txtValue))
                {
                    MaskCellType _datecelltype = new MaskCellType();
                    _datecelltype.Mask = "00/00/0000";
                    _datecelltype.MaskChar = '.';
                    sView.Cells[iRow - 1, iCol - 1].CellType = _datecelltype;

                    sView.Cells[iRow - 1, iCol - 1].Text = txtValue;
                }
                else
                {
                    // In the other case the same mask is still installed and the raw input is
                    // written unchanged, so an unparsable date stays visible to the user.
                    MaskCellType _datecelltype = new MaskCellType();
                    _datecelltype.Mask = "00/00/0000";
                    _datecelltype.MaskChar = '.';
                    sView.Cells[iRow - 1, iCol - 1].CellType = _datecelltype;

                    sView.Cells[iRow - 1, iCol - 1].Text = value;
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Installs a two-part "00/00" mask with '.' placeholders. The value is written unchanged,
        /// with no reformatting, whether or not isNullString reports it empty.
        /// </summary>
        public static void InsertDayMonthCell(SheetView sView, int iRow, int iCol, string value)
        {
            try
            {
                if (!HTKKFormater.isNullString(value))
                {
                    MaskCellType _datecelltype = new MaskCellType();
                    _datecelltype.Mask = "00/00";
                    _datecelltype.MaskChar = '.';
                    sView.Cells[iRow - 1, iCol - 1].CellType = _datecelltype;

                    sView.Cells[iRow - 1, iCol - 1].Text = value;
                }
                else
                {
                    MaskCellType _datecelltype = new MaskCellType();
                    _datecelltype.Mask = "00/00";
                    _datecelltype.MaskChar = '.';
                    sView.Cells[iRow - 1, iCol - 1].CellType = _datecelltype;

                    sView.Cells[iRow - 1, iCol - 1].Text = value;
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Gives the cell a text editor capped at the length that GeneralFunctions.getMaxLen
        /// derives from validate.MaxLen, and sets the cell's text to empty.
        /// </summary>
        public static void InsertTextCell(SheetView sView, int iRow, int iCol, string value, HTKKCMCValidate validate)
        {
            try
            {
                TextCellType _textceltype = new TextCellType();
                var maxlen = GeneralFunctions.getMaxLen(validate.MaxLen);
                _textceltype.MaxLength = maxlen;
                // A limit of exactly 7 keeps a single-line editor; any other limit, for example
                // 250, turns on word wrap and multiple lines.
                switch (maxlen)
                {
                    case 7: { break; }
                    default:
                        _textceltype.WordWrap = true;
                        _textceltype.Multiline = true;
                        break;
                }
                sView.Cells[iRow - 1, iCol - 1].CellType = _textceltype;
                sView.Cells[iRow - 1, iCol - 1].Text = "";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Works like InsertTextCell, but every limit gets word wrap, multiple lines and a vertical
        /// scrollbar; the text is set to empty.
        /// </summary>
        public static void InsertTextCellKHBS(SheetView sView, int iRow, int iCol, string value, HTKKCMCValidate validate)
        {
            try
            {
                TextCellType _textceltype = new TextCellType();
                var maxlen = GeneralFunctions.getMaxLen(validate.MaxLen);
                _textceltype.MaxLength = maxlen;
                _textceltype.WordWrap = true;
                _textceltype.Multiline = true;
                _textceltype.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
                sView.Cells[iRow - 1, iCol - 1].CellType = _textceltype;
                sView.Cells[iRow - 1, iCol - 1].Text = "";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Installs a "00/0000" mask with '.' placeholders and writes the month and year.
        /// </summary>
        public static void InsertMonthYearCell(SheetView sView, int iRow, int iCol, string value)
        {
            try
            {
                // Null is turned into "" before HTKKFormater.toDateMMYYYY is called; a result that
                // isNullString treats as non-empty is shown.
                var txtValue = HTKKFormater.toDateMMYYYY(string.IsNullOrEmpty(value) ? "" : value, false);
                if (!HTKKFormater.isNullString(txtValue))
                {
                    MaskCellType _monthyearcelltype = new MaskCellType();
                    _monthyearcelltype.Mask = "00/0000";
                    _monthyearcelltype.MaskChar = '.';
                    sView.Cells[iRow - 1, iCol - 1].CellType = _monthyearcelltype;

                    sView.Cells[iRow - 1, iCol - 1].Text = txtValue;
                }
                else
                {
                    MaskCellType _monthyearcelltype = new MaskCellType();
                    _monthyearcelltype.Mask = "00/0000";
                    _monthyearcelltype.MaskChar = '.';
                    sView.Cells[iRow - 1, iCol - 1].CellType = _monthyearcelltype;
                    // Unlike InsertDateCell, input the formatter cannot turn into text leaves the
                    // cell empty instead of showing the raw value.
                    sView.Cells[iRow - 1, iCol - 1].Text = "";
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Installs a four-digit "0000" mask with '.' placeholders. A value that isNullString
        /// treats as non-empty is written as given, without reformatting; anything else leaves the
        /// cell empty.
        /// </summary>
        public static void InsertYearCell(SheetView sView, int iRow, int iCol, string dateValue)
        {
            try
            {
                if (!HTKKFormater.isNullString(dateValue))
                {
                    MaskCellType _yearcelltype = new MaskCellType();
                    _yearcelltype.Mask = "0000";
                    _yearcelltype.MaskChar = '.';
                    sView.Cells[iRow - 1, iCol - 1].CellType = _yearcelltype;

                    sView.Cells[iRow - 1, iCol - 1].Text = dateValue;
                }
                else
                {
                    MaskCellType _yearcelltype = new MaskCellType();
                    _yearcelltype.Mask = "0000";
                    _yearcelltype.MaskChar = '.';
                    sView.Cells[iRow - 1, iCol - 1].CellType = _yearcelltype;

                    sView.Cells[iRow - 1, iCol - 1].Text = "";
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

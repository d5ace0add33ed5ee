/*
 * Lookup and formatting helpers on the form that link FarPoint sheets to table and cell metadata.
 * The Detect methods find which table holds a set of field values, either in its stored body rows
 * or in header cells read from the sheet. The FormatValue methods turn raw values into comparable
 * strings by control type code: "16" goes through double, "14" goes to
 * GeneralFunctions.FormartDateStr, and "2" becomes a boolean. The sub-item code lookups resolve a
 * mapping node from the _mapMctTieuMuc field and hand it out through a ref parameter; the Tim
 * methods and FindTieuMucInSview take that kind of node as input. Every method except
 * TrimZeroFraction logs exceptions through HTKKFile.Log and returns null, "", -1 or nothing.
 */
using System;
using System.IO;
using System.Xml;
using System.Web.Services;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Linq;

using Ionic.Zip;

using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Excel;

using TAX.HTKK.Business;
using TAX.HTKK.Utilities;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using System.Reflection;
using System.Web.Services.Protocols;
using Microsoft.Win32;
using System.Runtime.InteropServices.ComTypes;
using System.Management;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
      

        #region Function chỉ có trong 01

        #region DetectTableByKeyBodyBySview

        /// <summary>
        /// Returns every table whose body rows contain each non-empty value for its matching field,
        /// or null when none match or an exception is logged. values is read at each index of
        /// paths, so it must be at least as long. Example: paths [A,B,C] with values [x,"",y]. The
        /// empty B counts at once, and x found in some row of A counts. If y is absent from C it
        /// does not count, so the total is 2 of 3 and the table is rejected.
        /// </summary>
        public List<HTKKCMCTableInfo> DetectTableByKeyBodyBySview(SheetView sView, List<HTKKCMCTableInfo> tables, List<string> paths, List<string> values, string tablePath)
        {
            try
            {
                List<HTKKCMCTableInfo> tablesReturn = new List<HTKKCMCTableInfo>();
                int ii = 0;

                // Shortcut: when exactly one table has no data references and its Header is null
                // or empty, that single table is returned without checking any values.
                List<HTKKCMCTableInfo> tablesNoHeader = tables.Where(t => t.DataReferences == null || t.DataReferences.Count == 0).ToList();
                if (tablesNoHeader != null && tablesNoHeader.Count() == 1 && (tablesNoHeader[0].Header == null || tablesNoHeader[0].Header.Length == 0))
                {
                    return tablesNoHeader.ToList();
                }

                foreach (HTKKCMCTableInfo table in tables)
                {
                    // A non-empty tablePath limits the search to tables with exactly that path. ii
                    // still advances, so it keeps pointing at the current table's position in
                    // tables.
                    if (!string.IsNullOrEmpty(tablePath) && table.TablePath != tablePath)
                    {
                        ii++;
                        continue;
                    }
                    int temp = 0;

                    for (int i = 0; i < paths.Count; i++)
                    {
                        // An empty value acts as a wildcard and counts as matched for this path
                        // without looking at any rows.
                        if (!string.IsNullOrEmpty(values[i]))
                        {
                            // A column qualifies only if its data reference lies under HS/ToKhai
                            // or HS/PLuc and not under TKhaiDienTu/KQBoSung; field names compare
                            // case-insensitively. A path with no qualifying column adds nothing to
                            // temp, so that table cannot match.
                            int indexCol = table.RowsInfo.Cells.FindIndex(p =>
                                p.FieldName.ToUpper() == paths[i].ToUpper() &&
                                p.DataReference != null && p.DataReference.Path.IndexOf("TKhaiDienTu/KQBoSung") == -1 &&
                                (p.DataReference.Path.IndexOf("HS/ToKhai") != -1 || p.DataReference.Path.IndexOf("HS/PLuc") != -1));
                            if (indexCol < 0) continue;

                            string ControltypeTemp = table.RowsInfo.Cells[indexCol].Controltype;
                            for (int j = 0; j < table.RowsValues.Count; j++)
                            {
                                // For control type 14 the searched value has its slashes removed
                                // before comparison, so "a/b" matches a stored row value "ab".
                                // Other types must match exactly. One matching row is enough for
                                // the path to count.
                                if (ControltypeTemp == "14")
                                {
                                    if (table.RowsValues[j].RowValue[indexCol] == values[i].Replace("/", ""))
                                    {
                                        temp++;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (table.RowsValues[j].RowValue[indexCol] == values[i])
                                    {
                                        temp++;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                            temp++;
                    }


                    // A table matches only when every path counted. temp > 0 stops an empty paths
                    // list from matching every table.
                    if (temp > 0 && temp == paths.Count)
                    {
                        if (ii >= 0 && ii < tables.Count)
                            tablesReturn.Add(tables[ii]);

                    }

                    ii++;
                }

                // An empty result becomes null, so callers test for null rather than for a zero
                // Count.
                if (tablesReturn.Count > 0)
                    return tablesReturn;


                return null;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        #endregion DetectTableByKeyBodyBySview

        #region DetectIndexTableHeaderBySview

        /// <summary>
        /// Returns the first table whose header cells, as currently displayed on sView, hold the
        /// given values for all paths, or null if none does. Unlike the body search, it stops at
        /// the first match and reads live sheet text rather than stored row values.
        /// </summary>
        public HTKKCMCTableInfo DetectIndexTableHeaderBySview(SheetView sView, List<HTKKCMCTableInfo> tables, List<string> paths, List<string> values,string tablePath)
        {
            try
            {
                int i = 0;
                List<HTKKCMCTableInfo> tablesNoHeader = tables.Where(t => t.DataReferences == null || t.DataReferences.Count == 0).ToList();
                // Here the lone unreferenced table is returned only when its Header exists and has
                // length zero. A null Header does not take this shortcut and falls into the loop.
                if (tablesNoHeader != null && tablesNoHeader.Count() == 1 && tablesNoHeader[0].Header != null && tablesNoHeader[0].Header.Length == 0)
                    return tablesNoHeader.First();

                foreach (HTKKCMCTableInfo table in tables)
                {
                    if (!string.IsNullOrEmpty(tablePath) && table.TablePath != tablePath)
                    {
                        i++;
                        continue;
                    }
                    int temp = 0;
                    for (int j = 0; j < paths.Count; j++)
                    {
                        // Header static cells are found by case-insensitive field name. A path
                        // with no such cell adds nothing, so that table cannot match.
                        HTKKCMCCellInfo cell = table.Header.StaticCells.FirstOrDefault(p => p.FieldName.ToUpper() == paths[j].ToUpper());
                        if (cell == null)
                            continue;

                        // Cell templates hold 1-based row and column indices, so 1 is subtracted
                        // for the zero-based sheet.
                        string value = sView.Cells[cell.CellTemplate.RowIndex - 1, cell.CellTemplate.ColIndex - 1].Text.Trim();

                        // For type 16, an empty expected value also matches a cell whose text
                        // parses to zero, so "" matches a displayed "0". Non-numeric text in that
                        // case throws, and the method returns null.
                        if (cell.Controltype == "16")
                        {
                            if (!string.IsNullOrEmpty(values[j]) && value == values[j])
                                temp++;
                            else
                            {
                                if (string.IsNullOrEmpty(values[j]) && !string.IsNullOrEmpty(value) && Convert.ToDouble(value) == 0)
                                    temp++;
                            }
                        }
                        else
                        {
                            // Other types compare the trimmed text exactly, so an empty expected
                            // value matches only an empty cell.
                            if (value == values[j])
                            {
                                temp++;
                            }
                        }
                    }


                    if (temp > 0 && temp == paths.Count)
                    {
                        break;
                    }


                    i++;
                }

                // After a break, i is the matching table's position. When the loop finishes
                // without a match, i equals tables.Count and the range check falls through to
                // null.
                if (i >= 0 && i < tables.Count)
                    return tables[i];


            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return null;
        }
        #endregion DetectIndexTableHeaderBySview

        #region FormatValueDieuChinh
        /// <summary>
        /// Normalises a table row cell value to a string according to the cell's control type.
        /// Non-blank type 14 values without a slash go through GeneralFunctions.FormartDateStr.
        /// Non-blank type 2 values become "True" or "False" via Convert.ToBoolean. Anything else is
        /// the trimmed text, or "" for null. A failed conversion is logged and gives "".
        /// </summary>
        public string FormatValueDieuChinh(HTKKCMCTableCellInfo cellInfo, object value)
        {
            try
            {
                string valueReturn = "";

                if (cellInfo != null && cellInfo.Controltype == "16")
                {
                    if (value != null && value.ToString().Trim() != "" && cellInfo.DefaultValue != null && cellInfo.DefaultValue.IndexOf(",") >= 0)
                        valueReturn = Convert.ToDouble(value).ToString().Trim();
                    else
                    {
                        // Otherwise a null, blank or zero value gives "0". For other values, a
                        // DefaultValue without a comma only strips a trailing ".0", so "1500.0"
                        // becomes "1500"; a null DefaultValue reparses the value through double.
                        if (value == null || string.IsNullOrEmpty(value.ToString().Trim()) || Convert.ToDouble(value) == 0)
                            valueReturn = "0";
                        else
                            valueReturn = !(cellInfo.DefaultValue == null || cellInfo.DefaultValue.IndexOf(",") >= 0) ? TrimZeroFraction(value.ToString().Trim()) : Convert.ToDouble(value).ToString().Trim();
                    }
                }
                else
                    if (cellInfo != null && cellInfo.Controltype == "14" && value != null && value.ToString().Trim() != "" && value.ToString().IndexOf("/") < 0)
                        valueReturn = GeneralFunctions.FormartDateStr(value.ToString().Trim());
                    else
                        if (cellInfo != null && cellInfo.Controltype == "2" && value != null && value.ToString().Trim() != "")
                            valueReturn = Convert.ToBoolean(value) ? "True" : "False";
                        else
                            if (value != null)
                                valueReturn = value.ToString().Trim();
                            else
                                valueReturn = "";

                return valueReturn;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }


        /// <summary>
        /// Applies exactly the same rules as FormatValueDieuChinh to a static cell described by
        /// HTKKCMCCellInfo. The two bodies are duplicates, so a rule changed in one must be changed
        /// in the other to keep comparisons consistent.
        /// </summary>
        public string FormatValueDieuChinhStatic(HTKKCMCCellInfo cellInfo, object value)
        {
            try
            {
                string valueReturn = "";

                if (cellInfo != null && cellInfo.Controltype == "16")
                {
                    if (value != null && value.ToString().Trim() != "" && cellInfo.DefaultValue != null && cellInfo.DefaultValue.IndexOf(",") >= 0)
                        valueReturn = Convert.ToDouble(value).ToString().Trim();
                    else
                    {
                        if (value == null || string.IsNullOrEmpty(value.ToString().Trim()) || Convert.ToDouble(value) == 0)
                            valueReturn = "0";
                        else
                            valueReturn = !(cellInfo.DefaultValue == null || cellInfo.DefaultValue.IndexOf(",") >= 0) ? TrimZeroFraction(value.ToString().Trim()) : Convert.ToDouble(value).ToString().Trim();
                    }

                }
                else
                    if (cellInfo != null && cellInfo.Controltype == "14" && value != null && value.ToString().Trim() != "" && value.ToString().IndexOf("/") < 0)
                        valueReturn = GeneralFunctions.FormartDateStr(value.ToString().Trim());
                    else
                        if (cellInfo != null && cellInfo.Controltype == "2" && value != null && value.ToString().Trim() != "")
                            valueReturn = Convert.ToBoolean(value) ? "True" : "False";
                        else
                            if (value != null)
                                valueReturn = value.ToString().Trim();
                            else
                                valueReturn = "";

                return valueReturn;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }

        /// <summary>
        /// Removes only a literal trailing ".0": "3.0" becomes "3", while "3.50" and "3.00" are
        /// returned unchanged.
        /// </summary>
        private static string TrimZeroFraction(string text)
        {
            return text.EndsWith(".0") ? text.Substring(0, text.Length - 2) : text;
        }

        #endregion FormatValueDieuChinh

        #region FormatValueLanTruoc  
        /// <summary>
        /// Trims the value and reformats non-empty type 14 values through FormartDateStr. Empty or
        /// zero type 16 values become "0". Non-zero numbers keep their text as given, with no
        /// reparsing or ".0" trimming, unlike FormatValueDieuChinh. A null value throws inside the
        /// try and yields "".
        /// </summary>
        public string FormatValueLanTruoc(HTKKCMCTableCellInfo cellInfo, string value)
        {
            try
            {
                value = value.Trim();

                if (cellInfo != null && cellInfo.Controltype == "14" && !string.IsNullOrEmpty(value)) value = GeneralFunctions.FormartDateStr(value);
                if ((cellInfo != null && cellInfo.Controltype == "16" && string.IsNullOrEmpty(value)) || (cellInfo.Controltype == "16" && !string.IsNullOrEmpty(value) && Convert.ToDouble(value) == 0)) value = "0";

                return value;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }


        /// <summary>
        /// Same rules as FormatValueLanTruoc, applied to a static cell described by
        /// HTKKCMCCellInfo; keep both in step.
        /// </summary>
        public string FormatValueLanTruocStatic(HTKKCMCCellInfo cellInfo, string value)
        {
            try
            {
                value = value.Trim();

                if (cellInfo != null && cellInfo.Controltype == "14" && !string.IsNullOrEmpty(value)) value = GeneralFunctions.FormartDateStr(value);
                if ((cellInfo != null && cellInfo.Controltype == "16" && string.IsNullOrEmpty(value)) || (cellInfo.Controltype == "16" && !string.IsNullOrEmpty(value) && Convert.ToDouble(value) == 0)) value = "0";

                return value;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }
        #endregion FormatValueLanTruoc

        #region FindIndexTieuMuc
        /// <summary>
        /// Sets mapTieuMuc to the matching mapping node and maTieuMuc to that node's fixed
        /// MaTieuMuc code. Only when that code is empty does it return the index of the row column
        /// named by MaTieuMucPath. The result is -1 when a fixed code exists, no path is mapped or
        /// no column matches. With a null table, it returns -1 and leaves both ref arguments
        /// untouched.
        /// </summary>
        public int FindIndexTieuMuc(HTKKCMCTableInfo tableToKhaiDieuChinh, int sheetIndex, string tablePath,
                                    string MCTPath, ref XmlNode mapTieuMuc, ref string maTieuMuc)
        {
           
            try
            {
                int tieuMucIndex = -1;

                if (tableToKhaiDieuChinh == null) return tieuMucIndex;
                maTieuMuc = "";

                // A mapping node matches when each of SheetIndex, TableName and MCTPath is either
                // absent or equal, and the first such child wins. A node with only SheetIndex="2"
                // therefore applies to every table on sheet 2, and node order in the XML sets
                // precedence. A null _mapMctTieuMuc means no mapping.
                mapTieuMuc = _mapMctTieuMuc == null ? null :
                    _mapMctTieuMuc.ChildNodes.Cast<XmlNode>().FirstOrDefault(n =>
                        (n.Attributes["SheetIndex"] == null || n.Attributes["SheetIndex"].Value == sheetIndex.ToString()) &&
                        (n.Attributes["TableName"] == null || n.Attributes["TableName"].Value == tablePath) &&
                        (n.Attributes["MCTPath"] == null || n.Attributes["MCTPath"].Value == MCTPath));
                
                // 1. Tìm mã tiểu mục xuống bản ghi
                if (mapTieuMuc != null)
                {
                    maTieuMuc = mapTieuMuc.Attributes["MaTieuMuc"] != null ? mapTieuMuc.Attributes["MaTieuMuc"].Value.Trim() : "";
                }

                if (string.IsNullOrEmpty(maTieuMuc))
                {
                    string maTieuMucPath = mapTieuMuc == null || mapTieuMuc.Attributes["MaTieuMucPath"] == null ? "" : mapTieuMuc.Attributes["MaTieuMucPath"].Value;
                
                    // Row columns are identified by FieldName and Path joined with a slash, which
                    // is the form MaTieuMucPath must take to match.
                    if (!string.IsNullOrEmpty(maTieuMucPath))
                        tieuMucIndex = tableToKhaiDieuChinh.RowsInfo.Cells.FindIndex(p => (p.FieldName + "/" + p.Path) == maTieuMucPath);
                }
                return tieuMucIndex;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return -1;
            }
        }
        #endregion FindIndexTieuMuc

        #region FindTieuMucInTableHeader
        /// <summary>
        /// Uses the same node lookup as FindIndexTieuMuc but returns the code itself. That is the
        /// fixed MaTieuMuc if present, otherwise the stored Value of the header static cell named
        /// by MaTieuMucPath, or "" when nothing is found.
        /// </summary>
        public string FindTieuMucInTableHeader(HTKKCMCTableInfo table, int sheetIndex, string tablePath, 
                                              string MCTPath, ref XmlNode mapTieuMuc)
        {
            try
            {
                string maTieuMuc = "";

                mapTieuMuc = _mapMctTieuMuc == null ? null :
                   _mapMctTieuMuc.ChildNodes.Cast<XmlNode>().FirstOrDefault(n =>
                      (n.Attributes["SheetIndex"] == null || n.Attributes["SheetIndex"].Value == sheetIndex.ToString()) &&
                      (n.Attributes["TableName"] == null || n.Attributes["TableName"].Value == tablePath) &&
                      (n.Attributes["MCTPath"] == null || n.Attributes["MCTPath"].Value == MCTPath));

                if (mapTieuMuc != null)
                {
                    maTieuMuc = mapTieuMuc.Attributes["MaTieuMuc"] != null ? mapTieuMuc.Attributes["MaTieuMuc"].Value.Trim() : "";
                }

                // 2. Tìm trong header
                if (string.IsNullOrEmpty(maTieuMuc) && (table != null))
                {
                    string maTieuMucPath = mapTieuMuc == null || mapTieuMuc.Attributes["MaTieuMucPath"] == null ? "" : mapTieuMuc.Attributes["MaTieuMucPath"].Value;
                
                    if (!string.IsNullOrEmpty(maTieuMucPath))
                    {
                        // MaTieuMucPath is compared here with the upper-cased FieldName alone, not
                        // with FieldName/Path, so only an upper-case field name in the mapping can
                        // match a header cell.
                        HTKKCMCCellInfo cell = table.Header.StaticCells.FirstOrDefault(p => p.FieldName.ToUpper() == maTieuMucPath);
                        if (cell != null)
                            maTieuMuc = cell.Value;
                    }
                }

                return maTieuMuc;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }
        #endregion FindTieuMucInTableHeader

        #region FindTieuMucInSview
        /// <summary>
        /// Reads the code from the sheet using an already resolved node, which is not reassigned
        /// here. It finds the header static cell whose upper-cased field name equals MaTieuMucPath
        /// and returns that cell's trimmed displayed text. The MaTieuMuc attribute is not
        /// consulted. A null node, a missing path or a missing cell gives "".
        /// </summary>
        public string FindTieuMucInSview(SheetView sView, HTKKCMCTableInfo table, ref XmlNode mapTieuMuc)
        {
            try
            {
                
                string maTieuMuc = "";

                if (mapTieuMuc == null)
                    return maTieuMuc;
               
                string maTieuMucPath = mapTieuMuc == null || mapTieuMuc.Attributes["MaTieuMucPath"] == null ? "" : mapTieuMuc.Attributes["MaTieuMucPath"].Value;
                if (!string.IsNullOrEmpty(maTieuMucPath))
                {
                    HTKKCMCCellInfo cell = table.Header.StaticCells.FirstOrDefault(p => p.FieldName.ToUpper() == maTieuMucPath);
                    if (cell != null)
                        maTieuMuc = sView.Cells[cell.CellTemplate.RowIndex - 1, cell.CellTemplate.ColIndex - 1].Text.Trim();
                }

                
                return maTieuMuc;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }
        #endregion FindTieuMucInSview

        /// <summary>
        /// Looks up the cell type registered in ConvertHelpers._dicCellType_01_1_KHBS. The key is
        /// sheet, row and column joined by Functions.FormatKey with KEY_SEPARATOR, so callers must
        /// pass the same indices that were used when the dictionary was filled. Returns null when
        /// no entry exists.
        /// </summary>
        public ICellType GetCellType(int sheetIndex_KHBS, int row_KHBS, int col_KHBS)
        {
            try
            {
                string propName = Functions.FormatKey(new List<string>() { sheetIndex_KHBS.ToString(), row_KHBS.ToString(), col_KHBS.ToString() }, Functions.KEY_SEPARATOR);

               
                if (ConvertHelpers._dicCellType_01_1_KHBS.ContainsKey(propName)) return ConvertHelpers._dicCellType_01_1_KHBS[propName].iCellType;

                return null;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Applies the registered cell type for this sheet, row and column to columns col4 to col7
        /// of the row. It also normalises the values in col4 and col5 so they display correctly
        /// under that type. Row and columns are 1-based, and nothing changes when no type is
        /// registered for the key.
        /// </summary>
        public void FormatCol4567(int sheetIndex_KHBS, int row_KHBS, int col_KHBS, SheetView sView_KHBS, int col4, int col5, int col6, int col7)
        {
            try
            {
                // These instances serve only as runtime types to compare against. GetType equality
                // means a subclass of NumberCellType, for instance, takes the non-numeric branch.
                NumberCellType numFormat = new NumberCellType() { DecimalPlaces = 0 };
                CurrencyCellType moneyFormat = new CurrencyCellType();
                TextCellType textFormat = new TextCellType();
                CheckBoxCellType chkDauTich = new CheckBoxCellType();
                MaskCellType maskCellType = new MaskCellType();

                string propName = Functions.FormatKey(new List<string>() { sheetIndex_KHBS.ToString(), row_KHBS.ToString(), col_KHBS.ToString() }, Functions.KEY_SEPARATOR);
                if (ConvertHelpers._dicCellType_01_1_KHBS.ContainsKey(propName))
                {
                    
                    ICellType cellType = ConvertHelpers._dicCellType_01_1_KHBS[propName].iCellType;

                    object value4 = sView_KHBS.Cells[row_KHBS - 1, col4 - 1].Value;
                    object value5 = sView_KHBS.Cells[row_KHBS - 1, col5 - 1].Value;

                    if (cellType.GetType() == numFormat.GetType() || cellType.GetType() == moneyFormat.GetType())
                    {
                        // Commas become dots before the numeric test. Blank or non-numeric values
                        // are written as 0, so both columns hold a double after this branch.
                        if (value4 != null) value4 = value4.ToString().Replace(",", ".");
                        if (value5 != null) value5 = value5.ToString().Replace(",", ".");

                        sView_KHBS.Cells[row_KHBS - 1, col4 - 1].Value = (value4 != null && !string.IsNullOrEmpty(value4.ToString().Trim()) && GeneralFunctions.IsNumeric(value4.ToString())) ? Convert.ToDouble(value4) : 0;
                        sView_KHBS.Cells[row_KHBS - 1, col5 - 1].Value = (value5 != null && !string.IsNullOrEmpty(value5.ToString().Trim()) && GeneralFunctions.IsNumeric(value5.ToString())) ? Convert.ToDouble(value5) : 0;
                        sView_KHBS.Cells[row_KHBS - 1, col4 - 1].CellType = cellType;
                        sView_KHBS.Cells[row_KHBS - 1, col5 - 1].CellType = cellType;
                        sView_KHBS.Cells[row_KHBS - 1, col6 - 1].CellType = cellType;
                        sView_KHBS.Cells[row_KHBS - 1, col7 - 1].CellType = cellType;
                    }
                    else
                    {
                        //CheckBox
                        sView_KHBS.Cells[row_KHBS - 1, col4 - 1].CellType = cellType;
                        sView_KHBS.Cells[row_KHBS - 1, col5 - 1].CellType = cellType;
                        // A check box cell is set to true when its text reads "1" or "true" in any
                        // case; other texts are left as they are.
                        if (cellType.GetType() == chkDauTich.GetType() && (sView_KHBS.Cells[row_KHBS - 1, col4 - 1].Text.Trim() == "1" || sView_KHBS.Cells[row_KHBS - 1, col4 - 1].Text.Trim().ToLower() == "true"))
                            sView_KHBS.Cells[row_KHBS - 1, col4 - 1].Value = true;

                        if (cellType.GetType() == chkDauTich.GetType() && (sView_KHBS.Cells[row_KHBS - 1, col5 - 1].Text.Trim() == "1" || sView_KHBS.Cells[row_KHBS - 1, col5 - 1].Text.Trim().ToLower() == "true"))
                            sView_KHBS.Cells[row_KHBS - 1, col5 - 1].Value = true;

                        //MaskCellType
                        if (cellType.GetType() == maskCellType.GetType())
                        {
                            if (sView_KHBS.Cells[row_KHBS - 1, col4 - 1].Value != null)
                            {
                                string value = sView_KHBS.Cells[row_KHBS - 1, col4 - 1].Value.ToString().Trim();
                                // A 10-character value containing a dash is parsed as yyyy-MM-dd
                                // and rewritten as ddMMyyyy for the mask. If the exact parse
                                // fails, it throws, the error is logged, and the later columns are
                                // not formatted.
                                if (value.Length == 10 && value.IndexOf("-") >= 0)
                                {
                                    DateTime dt = DateTime.ParseExact(value, "yyyy-MM-dd", null);
                                    string conVert = dt.ToString("ddMMyyyy");
                                    sView_KHBS.Cells[row_KHBS - 1, col4 - 1].Value = conVert;
                                }
                            }
                            if (sView_KHBS.Cells[row_KHBS - 1, col5 - 1].Value != null)
                            {
                                string value = sView_KHBS.Cells[row_KHBS - 1, col5 - 1].Value.ToString().Trim();
                                if (value.Length == 10 && value.IndexOf("-") >= 0)
                                {
                                    DateTime dt = DateTime.ParseExact(value, "yyyy-MM-dd", null);
                                    string conVert = dt.ToString("ddMMyyyy");
                                    sView_KHBS.Cells[row_KHBS - 1, col5 - 1].Value = conVert;
                                }
                            }
                        }

                        // For non-numeric types, columns 6 and 7 still get a whole-number format
                        // with zero decimal places.
                        sView_KHBS.Cells[row_KHBS - 1, col6 - 1].CellType = numFormat;
                        sView_KHBS.Cells[row_KHBS - 1, col7 - 1].CellType = numFormat;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

     
      

        #region TimTieuMucDynamicInTable
        /// <summary>
        /// Reads the code for one body row. It finds the row cell whose FieldName/Path equals
        /// MaTieuMucPath and returns the trimmed text at the given 1-based row in that cell's
        /// template column. Returns "" when the node, path or cell is missing.
        /// </summary>
        public string TimTieuMucDynamicInTable(XmlNode mapTieuMuc, SheetView sView, HTKKCMCTableInfo table, int row)
        {
            try
            {
                if (mapTieuMuc == null) return "";

                string maTieuMucPath = mapTieuMuc.Attributes["MaTieuMucPath"] != null ? mapTieuMuc.Attributes["MaTieuMucPath"].Value : "";
                if (string.IsNullOrEmpty(maTieuMucPath))
                {
                    return "";
                }

                HTKKCMCTableCellInfo cell = table.RowsInfo.Cells.FirstOrDefault(p => (p.FieldName + "/" + p.Path) == maTieuMucPath);
                if (cell != null)
                {
                    string value = sView.Cells[row - 1, cell.CellTemplate.ColIndex - 1].Text.Trim();
                    return value;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return "";
        }
        #endregion TimTieuMucDynamicInTable

        #region TimTieuMucStatic
        /// <summary>
        /// Reads the code from a fixed sheet cell. The static cell of sInfo whose FieldName/Path
        /// equals the trimmed MaTieuMucPath supplies the row and column, and its displayed text on
        /// sView is returned, or "" on any miss.
        /// </summary>
        public string TimTieuMucStatic(XmlNode mapTieuMuc, HTKKCMCSheetInfo sInfo, SheetView sView)
        {
            try
            {
                if (mapTieuMuc == null) return "";
                string maTieuMucPath = mapTieuMuc.Attributes["MaTieuMucPath"] == null ? "" : mapTieuMuc.Attributes["MaTieuMucPath"].Value.Trim();
                if (string.IsNullOrEmpty(maTieuMucPath))
                {
                    return "";
                }

                HTKKCMCCellInfo cell = sInfo.StaticCells.Find(p => (p.FieldName + "/" + p.Path) == maTieuMucPath);
                if (cell != null)
                {
                    string value = sView.Cells[cell.CellTemplate.RowIndex - 1, cell.CellTemplate.ColIndex - 1].Text.Trim(); 
                    return value;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return "";
        }
        #endregion TimTieuMucStatic

        #region TimTieuMucStaticLanTruoc
        /// <summary>
        /// Same lookup as TimTieuMucStatic, but returns the Value stored on the static cell instead
        /// of reading a sheet. The path is also not trimmed before comparison.
        /// </summary>
        public string TimTieuMucStaticLanTruoc(XmlNode mapTieuMuc, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                if (mapTieuMuc == null) return "";
                string maTieuMucPath = mapTieuMuc.Attributes["MaTieuMucPath"] != null ? mapTieuMuc.Attributes["MaTieuMucPath"].Value : "";
                if (string.IsNullOrEmpty(maTieuMucPath))
                {
                    return "";
                }

                HTKKCMCCellInfo cell = sInfo.StaticCells.FirstOrDefault(p => (p.FieldName + "/" + p.Path) == maTieuMucPath);
                if (cell != null)
                {
                    return cell.Value;
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return "";
        }
        #endregion TimTieuMucStaticLanTruoc

        #endregion
    }
}

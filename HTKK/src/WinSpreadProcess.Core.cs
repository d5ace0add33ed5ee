using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinSpreadProcess
    {
        /// <summary>The drop-down of the cell (1-based): items shown, item data kept, typing allowed or not.</summary>
        private static void SetComboCell(SheetView sView, int iRow, int iCol, string[] items, string[] itemData, bool editable)
        {
            ComboBoxCellType cellType = new ComboBoxCellType();
            cellType.Items = items;
            cellType.ItemData = itemData;
            cellType.Editable = editable;
            cellType.MaxDrop = 10;
            cellType.ListWidth = 500;
            sView.Cells[iRow - 1, iCol - 1].CellType = cellType;
        }

        /// <summary>
        /// Puts a drop-down list in the cell (1-based): it shows the names (values) and keeps the
        /// codes (keys) as item data. The list is registered under controltype + "_" + 0-based
        /// column, as WinInsertComboxCheckboxEdit does; deleteText clears the cell and the cell
        /// holding its chosen code.
        /// </summary>
        public static void WinInsertCombox(SheetView sView, int iRow, int iCol, Dictionary<string, string> dicValues, string controltype = "", bool deleteText = true, HTKKCMCSheetInfo sInfo = null)
        {
            try
            {
                if (iCol < 1 || iRow < 1)
                    return;
                if (dicValues == null)
                    dicValues = new Dictionary<string, string>();
                SetComboCell(sView, iRow, iCol, dicValues.Values.ToArray(), dicValues.Keys.ToArray(), false);
                string maDanhMuc = controltype + "_" + (iCol - 1).ToString();
                if (!GeneralFunctions.dicDms.ContainsKey(maDanhMuc))
                    GeneralFunctions.dicDms.Add(maDanhMuc, dicValues);
                if (deleteText)
                {
                    sView.Cells[iRow - 1, iCol - 1].Text = "";
                    if (sInfo != null)
                    {
                        var scell = sInfo.StaticCells.Find(x => x.CellSelectedValue != null && x.CellTemplate.RowIndex == iRow && x.CellTemplate.ColIndex == iCol);
                        if (scell != null && scell.CellSelectedValue.RowIndex > 0)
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
        /// A drop-down list that shows the keys (the texts a user picks, e.g. a nationality) and
        /// keeps the values (their codes) as item data.
        /// </summary>
        public static void WinInsertComboxKey(SheetView sView, int iRow, int iCol, Dictionary<string, string> dicValues)
        {
            try
            {
                if (iCol < 1 || iRow < 1)
                    return;
                if (dicValues == null)
                    dicValues = new Dictionary<string, string>();
                SetComboCell(sView, iRow, iCol, dicValues.Keys.ToArray(), dicValues.Values.ToArray(), false);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>As WinInsertCombox, but the user may also type a text that is not in the list.</summary>
        public static void WinInsertComboxEdit(SheetView sView, int iRow, int iCol, Dictionary<string, string> dicValues)
        {
            try
            {
                if (iCol < 1 || iRow < 1)
                    return;
                if (dicValues == null)
                    dicValues = new Dictionary<string, string>();
                SetComboCell(sView, iRow, iCol, dicValues.Values.ToArray(), dicValues.Keys.ToArray(), true);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// The appendix list of the period screen: row i-1 is the menu's Sheet i (0 is the main
        /// declaration), column 0 its tick, column 1 its caption. Only Active appendices that are
        /// not supplementary (KHBS) sheets are shown; those in DicSheet are ticked, and the ones
        /// already saved (value 1) cannot be unticked. chkAll shows whether every shown one is
        /// ticked.
        /// </summary>
        public static void BindDataToPhuLucSpread(SheetView sView, XmlNodeList elemList, CheckBox chkAll, Dictionary<string, int> dicSheet)
        {
            try
            {
                if (dicSheet == null)
                    dicSheet = WinSettings.DicSheet ?? new Dictionary<string, int>();
                if (elemList == null)
                {
                    sView.RowCount = 0;
                    return;
                }
                sView.RowCount = Math.Max(elemList.Count - 1, 0);
                if (sView.ColumnCount < 2)
                {
                    // The tick in a narrow first column, the caption beside it in the width the list gave the first.
                    sView.ColumnCount = 2;
                    sView.Columns[1].Width = sView.Columns[0].Width;
                    sView.Columns[0].Width = 25;
                }
                bool all = true;
                bool any = false;
                for (int i = 1; i < elemList.Count; i++)
                {
                    XmlNode node = elemList[i];
                    string sheetName = node.Attributes["SheetName"] == null ? "" : node.Attributes["SheetName"].Value;
                    string caption = node.Attributes["Caption"] == null ? sheetName : node.Attributes["Caption"].Value;
                    bool shown = node.Attributes["Active"] != null && !sheetName.Contains("KHBS");
                    CheckBoxCellType check = new CheckBoxCellType();
                    sView.Cells[i - 1, 0].CellType = check;
                    bool ticked = dicSheet.ContainsKey(sheetName);
                    sView.Cells[i - 1, 0].Value = ticked;
                    sView.Cells[i - 1, 0].Locked = ticked && dicSheet[sheetName] == 1;
                    sView.Cells[i - 1, 1].Text = caption;
                    sView.Cells[i - 1, 1].Locked = true;
                    sView.Rows[i - 1].Visible = shown;
                    if (shown)
                    {
                        any = true;
                        all &= ticked;
                    }
                }
                if (chkAll != null)
                    chkAll.Checked = any && all;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

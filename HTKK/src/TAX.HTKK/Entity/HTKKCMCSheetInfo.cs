using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TAX.HTKK.Utilities.Core;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// One sheet of a declaration: its menu attributes (Menu/Validity/Sheet) and, from its
    /// template or data XML, the static cells and the tables.
    /// </summary>
    public class HTKKCMCSheetInfo
    {
        public string SheetID { get; set; } = "";
        public string SheetName { get; set; } = "";
        public string OldSheetName { get; set; } = "";
        public string Caption { get; set; } = "";
        public string DataFile { get; set; } = "";
        public string Active { get; set; } = "";
        public short SheetIndex { get; set; }
        public string ShowSearchButton { get; set; } = "";
        public string ShowTaiBangKeButton { get; set; } = "";
        public string strPrintBarcode { get; set; } = "";
        public string XMLnode { get; set; } = "";
        public int CoDieuChinhSoLieu { get; set; } = -1;
        public string RowTTDLT { get; set; } = "";
        public string RowBreakPage { get; set; } = "";
        public bool IsReadDataFile { get; set; }
        public bool IsEmptySheet { get; set; }
        public bool CoDuLieu { get; set; }
        public bool isValidData { get; set; } = true;
        public int ActiveRowIndex { get; set; }
        public int ActiveColIndex { get; set; }
        /// <summary>The tieuMucHachToan attribute of the template root.</summary>
        public string TieuMucHachToan { get; set; } = "";
        public Dictionary<string, object> dicVar { get; set; } = new Dictionary<string, object>();
        public List<HTKKCMCCellInfo> StaticCells { get; set; } = new List<HTKKCMCCellInfo>();
        public List<HTKKCMCTableInfo> Tables { get; set; } = new List<HTKKCMCTableInfo>();

        public HTKKCMCSheetInfo() { }

        /// <summary>A deep copy: later row inserts on one do not move the other.</summary>
        public HTKKCMCSheetInfo(HTKKCMCSheetInfo s)
        {
            if (s == null)
                return;
            SheetID = s.SheetID; SheetName = s.SheetName; OldSheetName = s.OldSheetName; Caption = s.Caption;
            DataFile = s.DataFile; Active = s.Active; SheetIndex = s.SheetIndex; ShowSearchButton = s.ShowSearchButton;
            ShowTaiBangKeButton = s.ShowTaiBangKeButton; strPrintBarcode = s.strPrintBarcode; XMLnode = s.XMLnode;
            CoDieuChinhSoLieu = s.CoDieuChinhSoLieu; RowTTDLT = s.RowTTDLT; RowBreakPage = s.RowBreakPage;
            IsReadDataFile = s.IsReadDataFile; IsEmptySheet = s.IsEmptySheet; CoDuLieu = s.CoDuLieu;
            isValidData = s.isValidData; ActiveRowIndex = s.ActiveRowIndex; ActiveColIndex = s.ActiveColIndex;
            TieuMucHachToan = s.TieuMucHachToan;
            dicVar = new Dictionary<string, object>(s.dicVar);
            StaticCells = s.StaticCells.Select(c => c.Clone()).ToList();
            Tables = s.Tables.Select(t => t.Copy()).ToList();
        }

        /// <summary>
        /// Reads a sheet template or saved data file: /Sections/Section with Dynamic="0" hold the
        /// static cells (Cells/Cell), the others one table each (Header, Location, RowInfo,
        /// RowData, Footer). Earlier content of this object is replaced.
        /// </summary>
        public void GetDetailSheetInfo(string path)
        {
            StaticCells = new List<HTKKCMCCellInfo>();
            Tables = new List<HTKKCMCTableInfo>();
            XmlDocument doc = new HTKKCMCXML(path).XDocument;
            XmlNode root = doc.SelectSingleNode("/Sections");
            if (root == null)
                return;
            TieuMucHachToan = HTKKCMCCellInfo.Attr(root, "tieuMucHachToan");
            foreach (XmlNode section in root.SelectNodes("Section"))
            {
                foreach (XmlNode cell in section.SelectNodes("Cells/Cell"))
                    StaticCells.Add(new HTKKCMCCellInfo(cell));
                bool isTable = HTKKCMCCellInfo.Attr(section, "Dynamic") == "1" || section.SelectSingleNode("RowInfo") != null;
                // A table's number (TableID) counts the tables of its name: copies made by F7 are saved as
                // more Sections of the same TableName and are shown again after the first (TableID "1").
                if (isTable)
                    Tables.Add(new HTKKCMCTableInfo(section, Tables.Count(t => t.TableName == HTKKCMCCellInfo.Attr(section, "TableName"))));
            }
            IsEmptySheet = StaticCells.All(c => string.IsNullOrEmpty(c.Value)) && Tables.All(t => t.RowsValues.All(r => r.RowValue.All(string.IsNullOrEmpty)));
            CoDuLieu = !IsEmptySheet;
        }

        /// <summary>Moves the static cells below one-based row iRow by n rows.</summary>
        public void IncrementStaticCell(int iRow, int n)
        {
            foreach (HTKKCMCCellInfo c in StaticCells)
                if (c.CellTemplate.RowIndex > iRow)
                    c.Shift(n);
        }

        /// <summary>
        /// The table whose rows (from its first template row to its last data row, footer
        /// included) hold one-based row iRow; -1 when none.
        /// </summary>
        public int GetTableIndex(int iRow, int iCol)
        {
            for (int i = 0; i < Tables.Count; i++)
            {
                HTKKCMCTableInfo t = Tables[i];
                int first = t.Location.TableTemplateRowStart > 0 ? t.Location.TableTemplateRowStart : t.Location.DataLocationTemplateRowStart;
                int last = t.Location.DataLocationTemplateRowStart + Math.Max(t.RowsValues.Count, 1) - 1;
                foreach (HTKKCMCCellInfo c in t.Header.StaticCells.Concat(t.Footer.StaticCells))
                {
                    first = Math.Min(first, c.CellTemplate.RowIndex);
                    last = Math.Max(last, c.CellTemplate.RowIndex);
                }
                if (first > 0 && iRow >= first && iRow <= last)
                    return i;
            }
            return -1;
        }

        /// <summary>The row-template cell of one-based column iCol when iRow is a data row of a table; else null.</summary>
        public HTKKCMCTableCellInfo GetTableCellInfo(int iRow, int iCol)
        {
            foreach (HTKKCMCTableInfo t in Tables)
            {
                int start = t.Location.DataLocationTemplateRowStart;
                if (start > 0 && iRow >= start && iRow < start + Math.Max(t.RowsValues.Count, 1))
                    return t.RowsInfo.Cells.FirstOrDefault(c => c.CellTemplate.ColIndex == iCol);
            }
            return null;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TAX.HTKK.Utilities.Core;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Where a table sits: its first template row, its first data row on the input sheet, on the
    /// report, and on an imported list (bảng kê). One-based rows; 0 when absent.
    /// </summary>
    public class HTKKCMCDataLocation
    {
        public int TableTemplateRowStart { get; set; }
        public int DataLocationTemplateRowStart { get; set; }
        public int TableReportRowStart { get; set; }
        public int DataLocationReportRowStart { get; set; }
        public int DataLocationTaiBangKeRowStart { get; set; }
        public string TableName { get; set; } = "";

        public HTKKCMCDataLocation Clone()
        {
            return (HTKKCMCDataLocation)MemberwiseClone();
        }
    }

    /// <summary>The template of one table row: its cells and whether a new row shows.</summary>
    public class HTKKCMCRowInfo
    {
        public List<HTKKCMCTableCellInfo> Cells { get; set; } = new List<HTKKCMCTableCellInfo>();
        public string RowDefaultDisplay { get; set; } = "1";
    }

    /// <summary>The values of one table row, in the order of the row template's cells.</summary>
    public class HTKKCMCRowValue
    {
        public List<string> RowValue { get; set; } = new List<string>();
        public string RowDisplay { get; set; } = "1";
    }

    /// <summary>Fixed cells above (Header) or below (Footer) a table's rows.</summary>
    public class HTKKCMCStaticCells
    {
        public List<HTKKCMCCellInfo> StaticCells { get; set; } = new List<HTKKCMCCellInfo>();
        public int Length => StaticCells.Count;
    }

    /// <summary>
    /// A table of a sheet template (Section with Dynamic="1"): header and footer cells, the row
    /// template (RowInfo) and the rows (RowData, "v1###v2###...").
    /// </summary>
    public class HTKKCMCTableInfo
    {
        public string TableID { get; set; } = "";
        public string TableName { get; set; } = "";
        public string TablePath { get; set; } = "";
        public string Name { get; set; } = "";
        public string TaiBangKe { get; set; } = "";
        /// <summary>The table's kind in the supplementary (KHBS) templates, e.g. "DynamicHeader01_1_KHBS".</summary>
        public string CMCType { get; set; } = "";
        public string ChiTieuPath { get; set; } = "";
        /// <summary>The tables of the declaration this table's rows come from (KHBS templates: DataReference children).</summary>
        public List<HTKKCMCDataReference> DataReferences { get; set; } = new List<HTKKCMCDataReference>();
        public string Path => TablePath;
        /// <summary>The table as a list (bảng kê) imported into it: its name and rows.</summary>
        public HTKKCMCDataLocation BangKeEntity => Location;
        public HTKKCMCDataLocation Location { get; set; } = new HTKKCMCDataLocation();
        public HTKKCMCRowInfo RowsInfo { get; set; } = new HTKKCMCRowInfo();
        public List<HTKKCMCRowValue> RowsValues { get; set; } = new List<HTKKCMCRowValue>();
        public HTKKCMCStaticCells Header { get; set; } = new HTKKCMCStaticCells();
        public HTKKCMCStaticCells Footer { get; set; } = new HTKKCMCStaticCells();
        /// <summary>Template rows of the table above its first data row.</summary>
        public int TableLength { get; set; }
        public HTKKCMCCellInfo CellTableSTT { get; set; }
        public HTKKCMCCellInfo CellTableReportSTT { get; set; }
        /// <summary>One-based column of the row number (STT) on the input sheet and on the report.</summary>
        public int iColumnSTT { get; set; } = 1;
        public int iColumnSTTReport { get; set; } = 1;

        public HTKKCMCTableInfo() { }

        /// <summary>Reads a table Section; index is its position among the sheet's tables of its name.</summary>
        public HTKKCMCTableInfo(XmlNode section, int index)
        {
            TableName = HTKKCMCCellInfo.Attr(section, "TableName");
            Name = TableName;
            TablePath = HTKKCMCCellInfo.Attr(section, "TablePath");
            TaiBangKe = HTKKCMCCellInfo.Attr(section, "TaiBangKe");
            CMCType = HTKKCMCCellInfo.Attr(section, "CMCType");
            ChiTieuPath = HTKKCMCCellInfo.Attr(section, "ChiTieuPath");
            foreach (XmlNode r in section.SelectNodes("DataReference"))
                DataReferences.Add(new HTKKCMCDataReference { Path = HTKKCMCCellInfo.Attr(r, "Path") });
            TableID = section.Attributes["TableID"] != null ? HTKKCMCCellInfo.Attr(section, "TableID") : (index + 1).ToString();
            XmlNode loc = section.SelectSingleNode("Location");
            if (loc != null)
            {
                Location.TableTemplateRowStart = Int(loc, "TableTemplateRowStart");
                Location.DataLocationTemplateRowStart = Int(loc, "DataLocationTemplateRowStart");
                Location.TableReportRowStart = Int(loc, "TableReportRowStart");
                Location.DataLocationReportRowStart = Int(loc, "DataLocationReportRowStart");
                Location.DataLocationTaiBangKeRowStart = Int(loc, "DataLocationTaiBangKeRowStart");
            }
            Location.TableName = TableName;
            if (Location.TableTemplateRowStart > 0 && Location.DataLocationTemplateRowStart > Location.TableTemplateRowStart)
                TableLength = Location.DataLocationTemplateRowStart - Location.TableTemplateRowStart;
            foreach (XmlNode cell in section.SelectNodes("Header/Cell"))
                Header.StaticCells.Add(new HTKKCMCCellInfo(cell));
            foreach (XmlNode cell in section.SelectNodes("Footer/Cell"))
                Footer.StaticCells.Add(new HTKKCMCCellInfo(cell));
            XmlNode rowInfo = section.SelectSingleNode("RowInfo");
            if (rowInfo != null)
            {
                if (rowInfo.Attributes["RowDisplay"] != null)
                    RowsInfo.RowDefaultDisplay = rowInfo.Attributes["RowDisplay"].Value;
                foreach (XmlNode cell in rowInfo.SelectNodes("Cell"))
                    RowsInfo.Cells.Add(new HTKKCMCTableCellInfo(cell));
            }
            // The cells of a table belong to its path unless they name another.
            foreach (HTKKCMCCellInfo c in RowsInfo.Cells.Cast<HTKKCMCCellInfo>().Concat(Header.StaticCells).Concat(Footer.StaticCells))
            {
                if (c.CellTemplate.TablePath == "") c.CellTemplate.TablePath = TablePath;
                if (c.TablePath == "") c.TablePath = TablePath;
            }
            foreach (XmlNode row in section.SelectNodes("RowData"))
            {
                HTKKCMCRowValue value = new HTKKCMCRowValue();
                value.RowValue = SplitValues(row.InnerText);
                while (value.RowValue.Count < RowsInfo.Cells.Count)
                    value.RowValue.Add("");
                value.RowDisplay = row.Attributes["RowDisplay"] != null ? row.Attributes["RowDisplay"].Value : RowsInfo.RowDefaultDisplay;
                RowsValues.Add(value);
            }
            // The row number (STT) stands left of a row's values (the large-data binding writes it in
            // the block's first column): the column just before the first row cell, or that cell
            // itself when it is in column A; TableSTTLocation names it exactly.
            iColumnSTT = RowsInfo.Cells.Count > 0 ? Math.Max(1, RowsInfo.Cells[0].CellTemplate.ColIndex - 1) : 1;
            iColumnSTTReport = RowsInfo.Cells.Count > 0 ? Math.Max(1, RowsInfo.Cells[0].CellReport.ColIndex - 1) : 1;
            string stt = HTKKCMCCellInfo.Attr(section, "TableSTTLocation");
            if (stt != "")
            {
                CellTableSTT = new HTKKCMCCellInfo { CellTemplate = new HTKKCMCCellBasicInfo(stt), Value = TableID };
                CellTableSTT.CellRefIndex = stt;
                iColumnSTT = CellTableSTT.CellTemplate.ColIndex;
            }
            string sttReport = HTKKCMCCellInfo.Attr(section, "TableReportSTTLocation");
            if (sttReport != "")
            {
                CellTableReportSTT = new HTKKCMCCellInfo { CellReport = new HTKKCMCCellBasicInfo(sttReport), Value = TableID };
                iColumnSTTReport = CellTableReportSTT.CellReport.ColIndex;
            }
        }

        /// <summary>
        /// A new table laid out as tableInfo (same place: the caller moves it with Increment) with
        /// rowCount default rows.
        /// </summary>
        public HTKKCMCTableInfo(HTKKCMCTableInfo tableInfo, int rowCount)
        {
            TableID = tableInfo.TableID;
            TableName = tableInfo.TableName;
            TablePath = tableInfo.TablePath;
            Name = tableInfo.Name;
            TaiBangKe = tableInfo.TaiBangKe;
            CMCType = tableInfo.CMCType;
            ChiTieuPath = tableInfo.ChiTieuPath;
            DataReferences = new List<HTKKCMCDataReference>(tableInfo.DataReferences);
            Location = tableInfo.Location.Clone();
            RowsInfo = new HTKKCMCRowInfo { RowDefaultDisplay = tableInfo.RowsInfo.RowDefaultDisplay };
            RowsInfo.Cells = tableInfo.RowsInfo.Cells.Select(c => c.Clone()).ToList();
            Header.StaticCells = tableInfo.Header.StaticCells.Select(c => c.Clone()).ToList();
            Footer.StaticCells = tableInfo.Footer.StaticCells.Select(c => c.Clone()).ToList();
            TableLength = tableInfo.TableLength;
            CellTableSTT = tableInfo.CellTableSTT?.Clone();
            CellTableReportSTT = tableInfo.CellTableReportSTT?.Clone();
            iColumnSTT = tableInfo.iColumnSTT;
            iColumnSTTReport = tableInfo.iColumnSTTReport;
            for (int i = 0; i < rowCount; i++)
                addNewDefaultRow(i);
        }

        /// <summary>A deep copy (rows and values too).</summary>
        public HTKKCMCTableInfo Copy()
        {
            HTKKCMCTableInfo t = new HTKKCMCTableInfo(this, 0);
            t.RowsValues = RowsValues.Select(r => new HTKKCMCRowValue { RowValue = new List<string>(r.RowValue), RowDisplay = r.RowDisplay }).ToList();
            return t;
        }

        private static int Int(XmlNode loc, string name)
        {
            XmlNode n = loc.SelectSingleNode(name);
            return n == null ? 0 : ConvertHelpers.ConvertToInt(n.InnerText, 0);
        }

        private static List<string> SplitValues(string text)
        {
            return new List<string>(text.Split(new[] { "###" }, StringSplitOptions.None));
        }

        /// <summary>Moves the table (template rows, header, row template, data start, on the input sheet and the report) by n rows; the footer moves with IncrementFooter.</summary>
        public void Increment(int n)
        {
            if (Location.TableTemplateRowStart > 0) Location.TableTemplateRowStart += n;
            if (Location.DataLocationTemplateRowStart > 0) Location.DataLocationTemplateRowStart += n;
            if (Location.TableReportRowStart > 0) Location.TableReportRowStart += n;
            if (Location.DataLocationReportRowStart > 0) Location.DataLocationReportRowStart += n;
            foreach (HTKKCMCCellInfo c in Header.StaticCells) c.Shift(n);
            foreach (HTKKCMCTableCellInfo c in RowsInfo.Cells) c.Shift(n);
            if (CellTableSTT != null) CellTableSTT.CellTemplate.RowIndex += n;
            if (CellTableReportSTT != null) CellTableReportSTT.CellReport.RowIndex += n;
        }

        /// <summary>Moves every footer cell by n rows.</summary>
        public void IncrementFooter(int n)
        {
            foreach (HTKKCMCCellInfo c in Footer.StaticCells) c.Shift(n);
        }

        /// <summary>Moves the footer cells below one-based row frRow by n rows.</summary>
        public void IncrementFooter(int frRow, int n)
        {
            foreach (HTKKCMCCellInfo c in Footer.StaticCells)
                if (c.CellTemplate.RowIndex > frRow)
                    c.Shift(n);
        }

        /// <summary>Inserts a row of the template's default values at position index (0-based).</summary>
        public void addNewDefaultRow(int index)
        {
            HTKKCMCRowValue row = new HTKKCMCRowValue { RowDisplay = RowsInfo.RowDefaultDisplay };
            foreach (HTKKCMCTableCellInfo c in RowsInfo.Cells)
                row.RowValue.Add(c.DefaultValue ?? "");
            if (index < 0 || index > RowsValues.Count)
                index = RowsValues.Count;
            RowsValues.Insert(index, row);
        }
    }
}

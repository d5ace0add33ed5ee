using System;
using System.Collections.Generic;
using System.Xml;
using TAX.HTKK.Utilities.Core;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// One position in a sheet: one-based row and column taken from a cell id such as "P_53"
    /// (a bare column "C" leaves the row 0). Two positions are equal when row and column are;
    /// a cell id converts to its position.
    /// </summary>
    public class HTKKCMCCellBasicInfo
    {
        public virtual int RowIndex { get; set; }
        public virtual int ColIndex { get; set; }
        public int ColMerge { get; set; }
        public string Value { get; set; } = "";
        public string Path { get; set; } = "";
        public string CellPath { get; set; } = "";
        public string TablePath { get; set; } = "";
        public string CellKey { get; set; } = "";
        public string MCTSpecial { get; set; } = "";
        public XmlNode CellTemplateNode { get; set; }
        /// <summary>Where the cell sits on the input sheet (a template cell's own position is kept here).</summary>
        public HTKKCMCCellBasicInfo CellTemplate { get; set; }

        public HTKKCMCCellBasicInfo() { }

        public HTKKCMCCellBasicInfo(string cellId)
        {
            if (string.IsNullOrEmpty(cellId))
                return;
            string[] parts = cellId.Trim().Split('_');
            ColIndex = HTKKFile.ColumnLettersToIndex(parts[0]);
            if (parts.Length > 1)
                RowIndex = ConvertHelpers.ConvertToInt(parts[1], 0);
        }

        public static implicit operator HTKKCMCCellBasicInfo(string cellId)
        {
            return string.IsNullOrEmpty(cellId) ? null : new HTKKCMCCellBasicInfo(cellId);
        }

        public static bool operator ==(HTKKCMCCellBasicInfo a, HTKKCMCCellBasicInfo b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a is null || b is null)
                return false;
            return a.RowIndex == b.RowIndex && a.ColIndex == b.ColIndex;
        }

        public static bool operator !=(HTKKCMCCellBasicInfo a, HTKKCMCCellBasicInfo b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (obj is string s)
                return this == (HTKKCMCCellBasicInfo)s;
            return this == obj as HTKKCMCCellBasicInfo;
        }

        public override int GetHashCode()
        {
            return RowIndex * 1000 + ColIndex;
        }

        /// <summary>The cell id, "COL_ROW".</summary>
        public override string ToString()
        {
            return HTKKFile.ColumnIndexToLetters(ColIndex) + (RowIndex > 0 ? "_" + RowIndex : "");
        }

        public HTKKCMCCellBasicInfo Clone()
        {
            HTKKCMCCellBasicInfo c = (HTKKCMCCellBasicInfo)MemberwiseClone();
            c.CloneParts();
            return c;
        }

        protected virtual void CloneParts()
        {
            if (CellTemplate != null && !ReferenceEquals(CellTemplate, this))
                CellTemplate = CellTemplate.Clone();
        }
    }

    /// <summary>A source of a table's rows in a supplementary declaration (its XML path).</summary>
    public class HTKKCMCDataReference
    {
        public string Path { get; set; } = "";
    }

    /// <summary>
    /// The checks a template cell carries in its Validate child; a check the cell does not have
    /// is null.
    /// </summary>
    public class HTKKCMCValidate
    {
        public string MaxLen { get; set; }
        public string MaxValue { get; set; }
        public string MinValue { get; set; }
        public string LonHon { get; set; }
        public string Bang { get; set; }
        public string MessageID { get; set; }
        /// <summary>The cell's own colour, kept to restore it after a failed check (Black: not kept yet).</summary>
        public System.Drawing.Color ColorDefault { get; set; } = System.Drawing.Color.Black;
        public bool IsReset { get; set; }

        public HTKKCMCValidate Clone()
        {
            return (HTKKCMCValidate)MemberwiseClone();
        }
    }

    /// <summary>
    /// A template cell: where it sits on the input sheet (CellID), on the report (CellID2) and
    /// elsewhere (CellID3), its XML path, value and control type.
    /// </summary>
    public class HTKKCMCCellInfo : HTKKCMCCellBasicInfo
    {
        public HTKKCMCCellBasicInfo CellReport { get; set; } = new HTKKCMCCellBasicInfo();
        public HTKKCMCCellBasicInfo ExCellTemplate { get; set; } = new HTKKCMCCellBasicInfo();
        public HTKKCMCCellBasicInfo CellSelectedValue { get; set; }
        public HTKKCMCCellBasicInfo CellBangKe { get; set; }
        /// <summary>The cell's own id (CellID), compared with the ParentCell/ChildCell of others.</summary>
        public HTKKCMCCellBasicInfo CellRefIndex { get; set; }
        public string IDPath { get; set; } = "";
        public string FieldName { get; set; } = "";
        public string BindingPath { get; set; } = "";
        public string XmlPath { get; set; } = "";
        public string DefaultValue { get; set; } = "";
        public string Controltype { get; set; } = "";
        public string Formula { get; set; } = "";
        public HTKKCMCCellBasicInfo ParentCell { get; set; }
        public HTKKCMCCellBasicInfo ChildCell { get; set; }
        public string HelpContextID { get; set; } = "";
        public HTKKCMCValidate Validate { get; set; } = new HTKKCMCValidate();

        public HTKKCMCCellInfo()
        {
            CellTemplate = new HTKKCMCCellBasicInfo();
        }

        /// <summary>A cell's own row and column are those of its place on the input sheet.</summary>
        public override int RowIndex { get => CellTemplate.RowIndex; set => CellTemplate.RowIndex = value; }
        public override int ColIndex { get => CellTemplate.ColIndex; set => CellTemplate.ColIndex = value; }

        /// <summary>Reads a Cell element of a sheet template or data file.</summary>
        public HTKKCMCCellInfo(XmlNode cell)
        {
            CellRefIndex = new HTKKCMCCellBasicInfo(Attr(cell, "CellID"));
            CellTemplate = new HTKKCMCCellBasicInfo(Attr(cell, "CellID"));
            CellTemplate.CellTemplateNode = cell;
            CellReport = new HTKKCMCCellBasicInfo(Attr(cell, "CellID2"));
            ExCellTemplate = new HTKKCMCCellBasicInfo(Attr(cell, "CellID3"));
            if (cell.Attributes["CellBangKe"] != null)
                CellBangKe = new HTKKCMCCellBasicInfo(Attr(cell, "CellBangKe"));
            if (cell.Attributes["SelectedValue"] != null && Attr(cell, "SelectedValue") != "")
                CellSelectedValue = new HTKKCMCCellBasicInfo(Attr(cell, "SelectedValue"));
            Path = Attr(cell, "Path");
            Value = Attr(cell, "Value");
            CellTemplate.Path = Path;
            CellTemplate.CellPath = Path;
            CellTemplate.Value = Value;
            CellTemplate.CellKey = Attr(cell, "CellKey");
            CellTemplate.MCTSpecial = Attr(cell, "MCTSpecial");
            CellTemplate.TablePath = Attr(cell, "TablePath");
            if (cell.Attributes["ColMerge"] != null)
                CellTemplate.ColMerge = ConvertHelpers.ConvertToInt(Attr(cell, "ColMerge"), 0);
            DefaultValue = cell.Attributes["DefaultValue"] != null ? Attr(cell, "DefaultValue") : Value;
            Controltype = Attr(cell, "Controltype");
            Formula = Attr(cell, "Formula");
            HelpContextID = Attr(cell, "HelpContextID");
            ParentCell = Attr(cell, "ParentCell");
            ChildCell = Attr(cell, "ChildCell");
            TablePath = Attr(cell, "TablePath");
            IDPath = Attr(cell, "IDPath");
            FieldName = Attr(cell, "FieldName");
            BindingPath = cell.Attributes["BindingPath"] != null ? Attr(cell, "BindingPath") : Path;
            XmlPath = cell.Attributes["XmlPath"] != null ? Attr(cell, "XmlPath") : Path;
            XmlNode v = cell.SelectSingleNode("Validate");
            if (v != null)
                Validate = new HTKKCMCValidate
                {
                    MaxLen = v.Attributes["MaxLen"]?.Value, MaxValue = v.Attributes["MaxValue"]?.Value, MinValue = v.Attributes["MinValue"]?.Value,
                    LonHon = v.Attributes["LonHon"]?.Value, Bang = v.Attributes["Bang"]?.Value, MessageID = v.Attributes["MessageID"]?.Value,
                    IsReset = Attr(v, "IsReset") == "1" || Attr(v, "IsReset").ToLower() == "true"
                };
        }

        internal static string Attr(XmlNode node, string name)
        {
            return node.Attributes?[name] == null ? "" : node.Attributes[name].Value;
        }

        public new HTKKCMCCellInfo Clone()
        {
            return (HTKKCMCCellInfo)base.Clone();
        }

        protected override void CloneParts()
        {
            base.CloneParts();
            CellReport = CellReport?.Clone();
            ExCellTemplate = ExCellTemplate?.Clone();
            CellSelectedValue = CellSelectedValue?.Clone();
            CellBangKe = CellBangKe?.Clone();
            Validate = Validate?.Clone();
        }

        /// <summary>Moves the cell by n rows on the input sheet and on the report (its rows grow alike).</summary>
        public void Shift(int n)
        {
            CellTemplate.RowIndex += n;
            if (CellReport != null && CellReport.RowIndex > 0) CellReport.RowIndex += n;
            if (ExCellTemplate != null && ExCellTemplate.RowIndex > 0) ExCellTemplate.RowIndex += n;
            if (CellSelectedValue != null && CellSelectedValue.RowIndex > 0) CellSelectedValue.RowIndex += n;
        }
    }

    /// <summary>
    /// A cell of a table row template; its SelectedValue, ChildCell and ParentCell name columns.
    /// </summary>
    public class HTKKCMCTableCellInfo : HTKKCMCCellInfo
    {
        public string indexColumnSelectedValue { get; set; } = "";
        public string ColumnName { get; set; } = "";
        public string GrdPath { get; set; } = "";
        public HTKKCMCDataReference DataReference { get; set; }
        public string ChildValue { get; set; } = "";
        public string ParentValue { get; set; } = "";

        public HTKKCMCTableCellInfo() { }

        public HTKKCMCTableCellInfo(XmlNode cell) : base(cell)
        {
            indexColumnSelectedValue = Attr(cell, "SelectedValue");
            ChildValue = Attr(cell, "ChildCell");
            ParentValue = Attr(cell, "ParentCell");
            ColumnName = Attr(cell, "ColumnName");
            GrdPath = cell.Attributes["GrdPath"] != null ? Attr(cell, "GrdPath") : Path;
            if (cell.Attributes["DataReference"] != null)
                DataReference = new HTKKCMCDataReference { Path = Attr(cell, "DataReference") };
        }

        public new HTKKCMCTableCellInfo Clone()
        {
            return (HTKKCMCTableCellInfo)base.Clone();
        }
    }
}

using System;
using System.Collections.Generic;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>A line of MapMCT.xml: the cell of an indicator on the declaration and its code.</summary>
    public class HTKKCMCKHBS
    {
        public HTKKCMCCellBasicInfo Cell { get; set; } = new HTKKCMCCellBasicInfo();
        public string MaChiTieu { get; set; } = "";
        public string TenChiTieu { get; set; } = "";
        public string DieuChinhTang { get; set; } = "";
    }

    /// <summary>A value to put in a cell: Key is the cell id ("COL_ROW").</summary>
    public class DictInfo
    {
        public string Key { get; set; } = "";
        public string Value { get; set; } = "";
    }

    /// <summary>A tax office of the catalogue, as a combo item.</summary>
    public class CoQuanThu
    {
        public string Ma { get; set; } = "";
        public string Ten { get; set; } = "";
        /// <summary>The code of what it is under (the department or province).</summary>
        public string MaCQT { get; set; } = "";
    }

    /// <summary>A provincial tax department and the province code it serves.</summary>
    public class ThueTinh
    {
        public string Ma { get; set; } = "";
        public string Ten { get; set; } = "";
        public string Matinhhieulucthue { get; set; } = "";
    }

    /// <summary>A catalogue sheet of the registration screen (Menu/Validity/Sheet).</summary>
    public class HTKKCataloguesSheet
    {
        public string ID { get; set; } = "";
        public string SheetName { get; set; } = "";
        public string Caption { get; set; } = "";
        public string Active { get; set; } = "";
        public string TemplateFolder { get; set; } = "";
        public string Folder { get; set; } = "";
        public string DataFile { get; set; } = "";
        public string InterfaceIni { get; set; } = "";
    }

    /// <summary>A validity period of a catalogue menu with its sheets.</summary>
    public class HTKKCatalogues
    {
        public DateTime StartDate { get; set; }
        public string InterfaceTemplate { get; set; } = "";
        public string DataFile { get; set; } = "";
        public List<HTKKCataloguesSheet> catalogSheets { get; set; } = new List<HTKKCataloguesSheet>();
    }
}

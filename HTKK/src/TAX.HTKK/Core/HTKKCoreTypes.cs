using System.Collections.Generic;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>A control's name and place, used to lay out panels in order.</summary>
    /// <remarks>A value type: the layout code fills one variable and adds it to a list again and again.</remarks>
    public struct ControlProperties
    {
        public string Name { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public bool Visible { get; set; }
    }

    /// <summary>A sheet of the menu entry: its position (stt) and its Sheet attributes.</summary>
    public class HTKKSheetInMenu
    {
        public int stt { get; set; }
        public string sheetID { get; set; } = "";
        public string sheetName { get; set; } = "";
        public string dataFile { get; set; } = "";
    }

    /// <summary>Where a catalogue lives: its InterfaceIni, the catalogue XML shipped, the taxpayer's copy, and the price lists of the provinces.</summary>
    public class PathDm
    {
        public string InterfaceIni { get; set; }
        public string CatalogueXML { get; set; }
        public string PathXMLReal { get; set; }
        public List<string> ListPathDmGiaTinh { get; set; }

        public PathDm(string interfaceIni, string catalogueXML)
            : this(interfaceIni, catalogueXML, null, null) { }

        public PathDm(string interfaceIni, string catalogueXML, string pathXMLReal, List<string> listPathDmGiaTinh)
        {
            InterfaceIni = interfaceIni;
            CatalogueXML = catalogueXML;
            PathXMLReal = pathXMLReal;
            ListPathDmGiaTinh = listPathDmGiaTinh ?? new List<string>();
        }
    }
}

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>A sheet filled from a list of cell values: DynamicData "0" writes them in place, otherwise rows are added.</summary>
    public class HTKKSheetInfo
    {
        public string DynamicData { get; set; } = "0";
    }
}

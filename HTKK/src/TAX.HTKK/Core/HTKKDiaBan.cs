using System;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>An old code and the code that replaced it (Catalogue_Dia_Ban_*_Map.xml).</summary>
    public class MapDiaBan
    {
        public string MaCu { get; set; } = "";
        public string MaMoi { get; set; } = "";
    }

    /// <summary>A ward (xã/phường) of the place catalogue.</summary>
    public class DiaBanXa
    {
        public string MaXa { get; set; } = "";
        public string TenXa { get; set; } = "";
    }

    /// <summary>A tax office and its name.</summary>
    public class CQTDiaBan
    {
        public string MaCQT { get; set; } = "";
        public string TenCQT { get; set; } = "";
        public string MaXa { get; set; } = "";
    }
}

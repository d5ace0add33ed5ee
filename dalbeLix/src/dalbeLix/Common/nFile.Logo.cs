namespace dalbeLix.Common
{
    partial class nFile
    {
        /// <summary>
        /// The default logo of a signature template (a blank 150x150 PNG, base64), used when no
        /// image file is picked.
        /// </summary>
        internal static string Logox150 = "iVBORw0KGgoAAAANSUhEUgAAAJYAAACWCAYAAAA8AXHiAAABH0lEQVR42u3SMQ0AAAzDsPIn3SHot9OHCURJ28A3ETAWxsJYImAsjIWxwFgYC2OBsTAWxgJjYSyMBcbCWBgLjIWxMBYYC2NhLDAWxsJYYCyMhbHAWBgLY4GxMBbGAmNhLIwFxsJYGAuMhbEwFhgLY2EsMBbGwlhgLIyFscBYGAtjgbEwFsYCY2EsjAXGwlgYC4yFsTAWGAtjYSwwFsbCWGAsjIWxwFgYC2OBsTAWxgJjYSyMhbFEwFgYC2OBsTAWxgJjYSyMBcbCWBgLjIWxMBYYC2NhLDAWxsJYYCyMhbHAWBgLY4GxMBbGAmNhLIwFxsJYGAuMhbEwFhgLY2EsMBbGwlhgLIyFscBYGAtjgbEwFsYCY2EsjAXGwlgYC4YD7hqzr7AhS2MAAAAASUVORK5CYII=";
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using FarPoint.Win.Spread;
using HTKK;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Business
{
    /// <summary>
    /// The tax offices that follow from a ward (after the 2025 merger): control type "8" is the
    /// regional department (Cục), "9" the managing office (Chi cục); and the catalogue lookups of
    /// sub-items and goods.
    /// </summary>
    public static partial class GeneralFunctions
    {
        public const string CT_CQT_CUC = "8";
        public const string CT_CQT_CHICUC = "9";

        /// <summary>The tax offices serving ward maXa, code -> name.</summary>
        public static Dictionary<string, string> loadCqtCapChiCucTheoDiaBanXa(string maXa)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (CQTDiaBan c in HTKKWinDictionaryDiaDanh._cqtDiaBan.Where(c => c.MaXa == maXa))
                if (!dic.ContainsKey(c.MaCQT)) dic.Add(c.MaCQT, c.TenCQT);
            return dic;
        }

        /// <summary>The tax offices of department maCuc serving ward maXa (all of the ward's when maCuc is empty).</summary>
        public static Dictionary<string, string> loadCqtCapChiCucTheoDiaBanXa(string maCuc, string maXa)
        {
            return loadCqtCapChiCucTheoDiaBanXa(maXa).Where(x => string.IsNullOrEmpty(maCuc) || HTKKWinDictionaryDiaDanh.getCqtCucMoiCuaChiCuc(x.Key).Key == maCuc)
                .ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>The regional departments over the offices serving ward maXa, code -> name.</summary>
        public static Dictionary<string, string> loadCqtCapCucTheoDiaBanXa(string maXa)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string ma in loadCqtCapChiCucTheoDiaBanXa(maXa).Keys)
            {
                KeyValuePair<string, string> cuc = HTKKWinDictionaryDiaDanh.getCqtCucMoiCuaChiCuc(ma);
                if (cuc.Key != null && !dic.ContainsKey(cuc.Key)) dic.Add(cuc.Key, cuc.Value);
            }
            return dic;
        }

        private static void ClearCell(SheetView sView, HTKKCMCCellInfo c, int row)
        {
            sView.Cells[row - 1, c.ColIndex - 1].Text = "";
            if (c.CellSelectedValue != null && c.CellSelectedValue.ColIndex > 0)
                sView.Cells[(c.CellSelectedValue.RowIndex > 0 ? c.CellSelectedValue.RowIndex : row) - 1, c.CellSelectedValue.ColIndex - 1].Text = "";
        }

        /// <summary>Empties the department and office cells (and the cells of their codes) among static cells.</summary>
        public static void resetCqtTheoTinhStatic(SheetView sView, List<HTKKCMCCellInfo> cells)
        {
            foreach (HTKKCMCCellInfo c in cells.Where(c => c.Controltype == CT_CQT_CUC || c.Controltype == CT_CQT_CHICUC))
                ClearCell(sView, c, c.RowIndex);
        }

        /// <summary>Empties the department and office cells of row iRow (1-based) of a table.</summary>
        public static void resetCqtTheoTinhDinamic(SheetView sView, HTKKCMCRowInfo rowInfo, int iRow)
        {
            foreach (HTKKCMCTableCellInfo c in rowInfo.Cells.Where(c => c.Controltype == CT_CQT_CUC || c.Controltype == CT_CQT_CHICUC))
            {
                sView.Cells[iRow - 1, c.ColIndex - 1].Text = "";
                if (!string.IsNullOrEmpty(c.indexColumnSelectedValue))
                    sView.Cells[iRow - 1, HTKKFile.ColumnLettersToIndex(c.indexColumnSelectedValue) - 1].Text = "";
            }
        }

        /// <summary>The offices (code -> name) as the cell's list: names shown, codes kept as the items' data.</summary>
        private static void SetList(SheetView sView, int row, int col, Dictionary<string, string> items)
        {
            Functions.InsertCombobox(sView, row, col, items, false);
            sView.Cells[row - 1, col - 1].Text = items.Count == 1 ? items.Values.First() : "";
        }

        /// <summary>The department cells (static) offer the departments over ward maXa, and the office cells are emptied.</summary>
        public static void setSviewCqtCapCucTheoMaXa_Static(SheetView sView, HTKKCMCSheetInfo sInfo, string maXa)
        {
            foreach (HTKKCMCCellInfo c in sInfo.StaticCells.Where(c => c.Controltype == CT_CQT_CUC))
                SetList(sView, c.RowIndex, c.ColIndex, loadCqtCapCucTheoDiaBanXa(maXa));
            foreach (HTKKCMCCellInfo c in sInfo.StaticCells.Where(c => c.Controltype == CT_CQT_CHICUC))
                SetList(sView, c.RowIndex, c.ColIndex, loadCqtCapChiCucTheoDiaBanXa(maXa));
        }

        /// <summary>The office cells (static) offer the offices of department maCuc (over the ward chosen in the period).</summary>
        public static void setSviewCqtCapChiCucTheoMaCqtCuc_Static(SheetView sView, HTKKCMCSheetInfo sInfo, string maCuc)
        {
            foreach (HTKKCMCCellInfo c in sInfo.StaticCells.Where(c => c.Controltype == CT_CQT_CHICUC))
                SetList(sView, c.RowIndex, c.ColIndex, OfficesOf(maCuc));
        }

        /// <summary>As the static forms, for row iRow (1-based) of a table.</summary>
        public static void setSviewCqtCapCucTheoMaXa_Dinamic(SheetView sView, int iRow, HTKKCMCRowInfo rowInfo, string maXa)
        {
            foreach (HTKKCMCTableCellInfo c in rowInfo.Cells.Where(c => c.Controltype == CT_CQT_CUC))
                SetList(sView, iRow, c.ColIndex, loadCqtCapCucTheoDiaBanXa(maXa));
            foreach (HTKKCMCTableCellInfo c in rowInfo.Cells.Where(c => c.Controltype == CT_CQT_CHICUC))
                SetList(sView, iRow, c.ColIndex, loadCqtCapChiCucTheoDiaBanXa(maXa));
        }

        public static void setSviewCqtCapChiCucTheoMaCqtCuc_Dinamic(SheetView sView, int iRow, HTKKCMCRowInfo rowInfo, string maCuc)
        {
            foreach (HTKKCMCTableCellInfo c in rowInfo.Cells.Where(c => c.Controltype == CT_CQT_CHICUC))
                SetList(sView, iRow, c.ColIndex, OfficesOf(maCuc));
        }

        private static Dictionary<string, string> OfficesOf(string maCuc)
        {
            return HTKKWinDictionaryDiaDanh._cqtDiaBan.Where(c => HTKKWinDictionaryDiaDanh.getCqtCucMoiCuaChiCuc(c.MaCQT).Key == maCuc)
                .GroupBy(c => c.MaCQT).ToDictionary(g => g.Key, g => g.First().TenCQT);
        }

        /// <summary>The name of sub-item (tiểu mục) code maTM in force on a date (DM_MaTM.xml Item[@MaTM, @TenTM, @StartDate?, @EndDate?]).</summary>
        public static string GetTenTmByMaTm(string maTM, DateTime date)
        {
            string path = HTKKConfig.INTERFACE_INI + "\\DM_MaTM.xml";
            if (!File.Exists(path))
                return "";
            foreach (XmlNode n in new HTKKCMCXML(path).XDocument.GetElementsByTagName("Item"))
            {
                if (n.Attributes["MaTM"]?.Value != maTM)
                    continue;
                DateTime start = ConvertHelpers.ConvertToDateTime(n.Attributes["StartDate"]?.Value);
                DateTime end = n.Attributes["EndDate"] == null ? DateTime.MaxValue : ConvertHelpers.ConvertToDateTime(n.Attributes["EndDate"].Value);
                if (date >= start && date <= end)
                    return n.Attributes["TenTM"]?.Value ?? "";
            }
            return "";
        }

        /// <summary>
        /// The sub-item (matieumuc) of a goods code: from the goods catalogue of that kind that the
        /// declaration's business class gives (WinDoWorkEvent.getItemsDm, "GetItemDm_" + kind),
        /// else from INTERFACE_INI\&lt;kind&gt;.xml (a danhmuc); "" when the code is in neither.
        /// </summary>
        public static string GetMaTieuMucByMaHH(string maHangHoa, string loaiHangHoa)
        {
            List<HTKKDanhmuc.item> items = WinDoWorkEvent.getItemsDm(loaiHangHoa);
            if (items == null)
            {
                string path = HTKKConfig.INTERFACE_INI + "\\" + loaiHangHoa + ".xml";
                if (!File.Exists(path))
                    return "";
                items = new HTKKSerializer.Serializer().Deserialize<HTKKDanhmuc.danhmuc>(File.ReadAllText(path)).items;
            }
            return items.FirstOrDefault(i => i.ma == maHangHoa)?.matieumuc ?? "";
        }

        /// <summary>
        /// Writes the currency (name and code cells of the declaration sheet sheetIndex, with the
        /// given cell paths) into the exported file: every element named as the last part of each
        /// path gets the cell's text.
        /// </summary>
        public static void ExportXmlKHBSSuaDonViTien(string fileName, FpSpread spread, HTKKCMCToKhaiInfo toKhai, int sheetIndex, string pathTen, string pathMa)
        {
            if (!File.Exists(fileName) || sheetIndex >= toKhai.SheetInfos.Count || toKhai.SheetInfos[sheetIndex] == null)
                return;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(fileName);
            bool changed = false;
            foreach (string path in new[] { pathTen, pathMa })
            {
                HTKKCMCCellInfo cell = toKhai.SheetInfos[sheetIndex].StaticCells.FirstOrDefault(c => c.Path == path);
                if (cell == null)
                    continue;
                string value = spread.Sheets[sheetIndex].Cells[cell.RowIndex - 1, cell.ColIndex - 1].Text;
                string name = path.Substring(path.LastIndexOf('/') + 1);
                foreach (XmlNode n in doc.SelectNodes("//*[local-name()='" + name + "']"))
                {
                    n.InnerText = value;
                    changed = true;
                }
            }
            if (changed)
                doc.Save(fileName);
        }
    }
}

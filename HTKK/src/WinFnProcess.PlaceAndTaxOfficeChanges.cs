/*
 * Rewrites the XML of saved declarations when administrative area codes change or tax office names
 * are updated, working section by section under /Sections/Section. Dynamic sections store each row
 * as one RowData string split on "###". timViTriTraCon finds the name and code columns from the
 * RowInfo cells, and thayTheDuLieuXa, thayTheDuLieuTinh and thayTheDuLieuCqt then edit those
 * fields row by row. Static sections hold single cells and headers: a name cell of the requested
 * Controltype points through its SelectedValue to the CellID of its code cell, and both are edited
 * in place. getMapDiaBan loads the old-to-new code list used by most of these methods, and the
 * rewriting methods set the ref flag dataChange when they write values. FixRowStatic, TinhOffset
 * and SetOffsetForCellIdOld work with the row number that follows the underscore in CellID values.
 */
using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Web.Services;
using System.Management;
using System.Net.NetworkInformation;
using System.Xml.Linq;
using Ionic.Zip;
using TAX.HTKK.Utilities.Core;
using System.Reflection;
using TAX.HTKK.Business;

namespace HTKK
{
    public partial class WinFnProcess
    {
        /// <summary>
        /// Renames a file path that carries an area code after a "TINH" token, using the first
        /// token whose remainder has a mapping. For example, with a mapping from 01 to 02,
        /// "A_TINH01_B" becomes "A_TINH02_B". A path without "TINH", or one with no mapped token,
        /// is returned unchanged.
        /// </summary>
        public static String renameFileDiaBan(System.Collections.Generic.List<MapDiaBan> mapDiaBan, String path)
        {
            if (path.IndexOf("TINH") >= 0)
            {
                String[] tList = path.Split('_');
                String newMaTinh = "";
                String maTinhCu = "";
                foreach (String t in tList)
                {
                    if (t.IndexOf("TINH") >= 0)
                    {
                        // Every "TINH" in the token is removed, and the whole remainder must equal
                        // a MaCu. For example, "TINH01" gives "01", but a last token such as
                        // "TINH01.xml" gives "01.xml".
                        maTinhCu = t.Replace("TINH", "");
                        // Find returns the first mapping with this old code, so duplicate MaCu
                        // entries resolve to the earliest one in the list.
                        MapDiaBan mapDiaBanTmp = mapDiaBan.Find(m => m.MaCu == maTinhCu);
                        if (mapDiaBanTmp != null)
                        {
                            newMaTinh = mapDiaBanTmp.MaMoi;
                            // Only the first token that has a mapping is used, and any later TINH
                            // tokens are left as they are.
                            break;
                        }
                    }
                }
                // An empty newMaTinh means no token matched, or the matched entry has an empty
                // MaMoi. In both cases the path is kept.
                if (!String.IsNullOrEmpty(newMaTinh))
                {
                    // Replace acts on the whole path, so every occurrence of "TINH" plus the old
                    // code changes, not only the token that was matched.
                    path = path.Replace("TINH" + maTinhCu, "TINH" + newMaTinh);
                }
            }
            return path;
        }

        /// <summary>
        /// Replaces commune codes and names in dynamic sections. Each section's RowInfo cells give
        /// the name and code positions, and thayTheDuLieuXa then rewrites the RowData lines of that
        /// section. The document is edited in place and returned. If an exception occurs, it is
        /// logged and null is returned, and any rows already rewritten stay changed in doc.
        /// </summary>
        public static System.Xml.XmlDocument ThayDoiMaTenDiaBanXaDinamic(System.Xml.XmlDocument doc, System.Collections.Generic.List<MapDiaBan> mapDiaBan, System.Collections.Generic.List<DiaBanXa> diaBan, String controltypeNew, ref bool dataChange)
        {
            try
            {
                String SECTION_XPATH = "/Sections/Section";
                String CELL_XPATH = ".//RowInfo/Cell";

                // cay report
                XmlNodeList sections = doc.SelectNodes(SECTION_XPATH);

                foreach (XmlNode section in sections)
                {
                    XmlNodeList cells = section.SelectNodes(CELL_XPATH);

                    // Both indices are reset to -1 for each section because timViTriTraCon writes
                    // them only when it finds a match. A value left over from an earlier section
                    // would otherwise be reused.
                    int indexTen = -1;
                    int indexMa = -1;

                    // The position of a cell in the RowInfo list is used as the index of the same
                    // field in the "###"-split RowData list.
                    bool isHasData = timViTriTraCon(cells, controltypeNew, ref indexTen, ref indexMa);
                    // Sections without both a name column and its linked code column are left
                    // untouched.
                    if (!isHasData) continue;
                    thayTheDuLieuXa(section, mapDiaBan, diaBan, ref dataChange, indexTen, indexMa);
                }
                return doc;
            }
            catch (Exception ex)
            {
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Refreshes tax office names in dynamic sections. Columns are located the same way as for
        /// area codes, and thayTheDuLieuCqt then replaces only the name field. The code field is
        /// kept.
        /// </summary>
        public static System.Xml.XmlDocument ThayDoiTenCqtDinamic(System.Xml.XmlDocument doc, String controltypeNew, ref bool dataChange)
        {
            try
            {
                String SECTION_XPATH = "/Sections/Section";
                String CELL_XPATH = ".//RowInfo/Cell";

                // cay report
                XmlNodeList sections = doc.SelectNodes(SECTION_XPATH);

                foreach (XmlNode section in sections)
                {
                    XmlNodeList cells = section.SelectNodes(CELL_XPATH);

                    int indexTenCu = -1;
                    int indexMaCu = -1;

                    bool isHasData = timViTriTraCon(cells, controltypeNew, ref indexTenCu, ref indexMaCu);
                    if (!isHasData) continue;
                    // The index names end in "Cu" because they locate the existing name and code.
                    // The code itself is never changed here.
                    thayTheDuLieuCqt(section, ref dataChange, indexTenCu, indexMaCu);
                }
                return doc;
            }
            catch (Exception ex)
            {
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// For each RowData, looks up the code field in HTKKWinDictionaryDiaDanh._cqtDiaBan by
        /// MaCQT and writes that entry's TenCQT into the name field. For example, with code index 1
        /// and name index 2, "x###123###Old" becomes "x###123###" followed by the current name for
        /// 123. Callers pass indices that timViTriTraCon has already confirmed, so both are at
        /// least 0.
        /// </summary>
        public static System.Xml.XmlNode thayTheDuLieuCqt(XmlNode section, ref bool dataChange, int indexTenCu, int indexMaCu)
        {
            // lay tat ca rowdata
            String ROWDATA_XPATH = ".//RowData";

            XmlNodeList rowDatas = section.SelectNodes(ROWDATA_XPATH);

            foreach (XmlNode rowData in rowDatas)
            {
                //N%1%###...###Tháng 10 năm 2012 (12)
                 List<String> rowDataAr = GeneralFunctions.SplitString2(rowData.InnerText, "###");
                // Skips rows with too few fields for either column. For example, a row of 3 fields
                // is skipped when an index is 3.
                if (rowDataAr.Count <= indexTenCu || rowDataAr.Count <= indexMaCu) continue;

                String tenCu = rowDataAr[indexTenCu];
                String maCu = rowDataAr[indexMaCu];

                // An empty code means no office was chosen, so the name is left alone.
                if (String.IsNullOrEmpty(maCu)) continue;

                CQTDiaBan cqt = HTKKWinDictionaryDiaDanh._cqtDiaBan.Find(c => c.MaCQT == maCu);

                // Codes that are not in the dictionary keep their old name.
                if (cqt == null) continue;

                String tenMoi = cqt.TenCQT;

                if (rowDataAr[indexTenCu] == tenMoi) continue; // neu ten cqt da giong nhau, thi ko doi
                
                rowDataAr[indexTenCu] = tenMoi;
                
                // The list is joined back with the same "###" separator so the field positions are
                // unchanged.
                rowData.InnerText = GeneralFunctions.ListToString(rowDataAr, "###");
                dataChange = true;
            }
            return section;
        }

        /// <summary>
        /// Updates tax office names in static sections. Each name cell of the given Controltype
        /// links, through its SelectedValue, to the CellID of the cell holding the office code. The
        /// code is looked up in _cqtDiaBan, and a different TenCQT replaces the name cell's Value.
        /// Body cells are handled first and header cells second. A matched cell without Value or
        /// SelectedValue throws, and the catch turns that into a null result.
        /// </summary>
        public static System.Xml.XmlDocument ThayDoiTenCqtStatic(System.Xml.XmlDocument doc, String controltype, ref bool dataChange)
        {
            try
            {
                String value_XPATH = "Value";
                String SelectedValue_XPATH = "SelectedValue";

                String SECTION_XPATH = "/Sections/Section";
                String CELL_XPATH = ".//Cells/Cell";
                String HEADER_XPATH = ".//Header/Cell";

                // cay report
                XmlNodeList sections = doc.SelectNodes(SECTION_XPATH);

                foreach (XmlNode section in sections)
                {
                    // Only cells whose Controltype attribute equals controltype are treated as
                    // name cells in this section.
                    XmlNodeList cells = section.SelectNodes(CELL_XPATH + "[@Controltype='" + controltype + "']");
                    foreach (Object o in cells)
                    {
                        XmlNode cellTen = (XmlNode)o;
                        String tenCu = cellTen.Attributes[value_XPATH].Value;
                        
                        String cellid = cellTen.Attributes[SelectedValue_XPATH].Value;
                        // A name cell with no linked code cell is left as it is.
                        if (String.IsNullOrEmpty(cellid))
                        {
                            // ko chon dia phuong do la do cu
                        }
                        else
                        {
                            XmlNodeList cellMa = section.SelectNodes(CELL_XPATH + "[@CellID='" + cellid + "']");
                            // The code cell must be unique in the section. Zero or several cells
                            // with that CellID leave the name unchanged.
                            if (cellMa == null || cellMa.Count != 1) continue;
                            String maCu = cellMa[0].Attributes[value_XPATH].Value;
                            if (String.IsNullOrEmpty(maCu)) continue;
                            CQTDiaBan cqt = HTKKWinDictionaryDiaDanh._cqtDiaBan.Find(c => c.MaCQT == maCu);

                            if (cqt == null) continue;

                            String tenMoi = cqt.TenCQT;

                            if (cellTen.Attributes[value_XPATH].Value == tenMoi) continue; // neu ten cqt da giong nhau, thi ko doi

                            cellTen.Attributes[value_XPATH].Value = tenMoi;
                            dataChange = true;
                        }
                    }
                    // Header name cells are paired only with header code cells, because the CellID
                    // search below uses HEADER_XPATH.
                    XmlNodeList headers = section.SelectNodes(HEADER_XPATH + "[@Controltype='" + controltype + "']");
                    foreach (Object o in headers)
                    {
                        XmlNode cellTen = (XmlNode)o;
                        String tenCu = cellTen.Attributes[value_XPATH].Value;
                      
                        String cellid = cellTen.Attributes[SelectedValue_XPATH].Value;
                        if (String.IsNullOrEmpty(cellid))
                        {
                            // ko chon dia phuong do la do cu
                          
                        }
                        else
                        {
                            XmlNodeList headerMa = section.SelectNodes(HEADER_XPATH + "[@CellID='" + cellid + "']");
                            // As for body cells, a header code must come from exactly one matching
                            // header cell.
                            if (headerMa == null || headerMa.Count != 1) continue;
                            String maCu = headerMa[0].Attributes[value_XPATH].Value;
                           
                            if (String.IsNullOrEmpty(maCu)) continue;

                            CQTDiaBan cqt = HTKKWinDictionaryDiaDanh._cqtDiaBan.Find(c => c.MaCQT == maCu);

                            if (cqt == null) continue;

                            String tenMoi = cqt.TenCQT;

                            if (cellTen.Attributes[value_XPATH].Value == tenMoi) continue; // neu ten cqt da giong nhau, thi ko doi

                            cellTen.Attributes[value_XPATH].Value = tenMoi;
                            dataChange = true;
                        }
                    }
                }
                return doc;
            
            }
            catch (Exception ex)
            {
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Province version of the dynamic rewrite. diaBanMoi is searched by value for the new
        /// code, and the key of the match becomes the new name. thayTheDuLieuTinh does the per-row
        /// work after timViTriTraCon has located the columns.
        /// </summary>
        public static System.Xml.XmlDocument ThayDoiMaTenDiaBanTinhDinamic(System.Xml.XmlDocument doc, System.Collections.Generic.List<MapDiaBan> mapDiaBan, Dictionary<String, String> diaBanMoi, String controltypeNew, ref bool dataChange)
        {
            try
            {
                String SECTION_XPATH = "/Sections/Section";
                String CELL_XPATH = ".//RowInfo/Cell";

                // cay report
                XmlNodeList sections = doc.SelectNodes(SECTION_XPATH);

                foreach (XmlNode section in sections)
                {
                    XmlNodeList cells = section.SelectNodes(CELL_XPATH);

                    int indexTen = -1;
                    int indexMa = -1;

                    bool isHasData = timViTriTraCon(cells, controltypeNew, ref indexTen, ref indexMa);
                    if (!isHasData) continue;
                    thayTheDuLieuTinh(section, mapDiaBan, diaBanMoi, ref dataChange, indexTen, indexMa);
                }
                return doc;
            }
            catch (Exception ex)
            {
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }


        /// <summary>
        /// Clears both the name and the code fields in every RowData of each dynamic section whose
        /// columns are found. No mapping is consulted.
        /// </summary>
        public static System.Xml.XmlDocument XoaHuyenDinamic(System.Xml.XmlDocument doc, String controltypeNew, ref bool dataChange)
        {
            try
            {
                String SECTION_XPATH = "/Sections/Section";
                String CELL_XPATH = ".//RowInfo/Cell";

                // cay report
                XmlNodeList sections = doc.SelectNodes(SECTION_XPATH);

                foreach (XmlNode section in sections)
                {
                    XmlNodeList cells = section.SelectNodes(CELL_XPATH);

                    int indexTen = -1;
                    int indexMa = -1;

                    bool isHasData = timViTriTraCon(cells, controltypeNew, ref indexTen, ref indexMa);
                    if (!isHasData) continue;

                    String ROWDATA_XPATH = ".//RowData";

                    XmlNodeList rowDatas = section.SelectNodes(ROWDATA_XPATH);

                    // dataChange is set for every row long enough to hold both fields, even when
                    // the fields were already empty.
                    foreach (XmlNode rowData in rowDatas)
                    {
                        List<String> rowDataAr = GeneralFunctions.SplitString2(rowData.InnerText, "###");
                        if (rowDataAr.Count <= indexTen || rowDataAr.Count <= indexMa) continue;

                        // For example, with code index 1 and name index 2, "a###05###X" becomes
                        // "a######".
                        rowDataAr[indexMa] = "";
                        rowDataAr[indexTen] = "";

                        rowData.InnerText = GeneralFunctions.ListToString(rowDataAr, "###");
                        dataChange = true;
                    }
                }
                return doc;
            }
            catch (Exception ex)
            {
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Replaces the commune code and name in each RowData line. The old code must map to
        /// exactly one new code, and that new code must exist in diaBan as MaXa to give the new
        /// name. For example, "r###00001###Old" with a mapping from 00001 to 00009, and a commune
        /// 00009 named "New", becomes "r###00009###New". The method returns the same section node
        /// it was given.
        /// </summary>
        public static System.Xml.XmlNode thayTheDuLieuXa(XmlNode section, System.Collections.Generic.List<MapDiaBan> mapDiaBan, System.Collections.Generic.List<DiaBanXa> diaBan, ref bool dataChange, int indexTen, int indexMa)
        {
            // lay tat ca rowdata
            String ROWDATA_XPATH = ".//RowData";

            XmlNodeList rowDatas = section.SelectNodes(ROWDATA_XPATH);

            foreach (XmlNode rowData in rowDatas)
            {
                //N%1%###...###Tháng 10 năm 2012 (12)
                List<String> rowDataAr = GeneralFunctions.SplitString2(rowData.InnerText, "###");
                if (rowDataAr.Count <= indexTen || rowDataAr.Count <= indexMa) continue;

                String tenCu = rowDataAr[indexTen];
                String maCu = rowDataAr[indexMa];

                // Rows without a code are skipped, so an unselected commune stays blank.
                if (String.IsNullOrEmpty(maCu)) continue;

                List<MapDiaBan> mapDiaBanTmp = mapDiaBan.FindAll(m => m.MaCu == maCu);
                // FindAll is used instead of Find so that an old code with two or more mappings is
                // treated as ambiguous and skipped.
                if (mapDiaBanTmp == null || mapDiaBanTmp.Count != 1) continue;
                String maMoi = mapDiaBanTmp[0].MaMoi;

                DiaBanXa diaBanTmp = diaBan.Find(d => d.MaXa == maMoi);
                // Two cases are skipped: a new code with no commune entry, which would leave no
                // name to write, and a row that already holds the new code, including mappings
                // where MaCu equals MaMoi.
                if (diaBanTmp == null || rowDataAr[indexMa] == maMoi) continue; // neu ma moi = ma cu, thi ko thay doi

                String tenMoi = diaBanTmp.TenXa;
                rowDataAr[indexMa] = maMoi;
                rowDataAr[indexTen] = tenMoi;
                rowData.InnerText = GeneralFunctions.ListToString(rowDataAr, "###");
                dataChange = true;
            }
            return section;
        }

        /// <summary>
        /// Province version of the per-row rewrite. The old code must map to exactly one new code,
        /// and the new name is the first key in diaBanMoi whose value equals that code, in the
        /// dictionary's enumeration order.
        /// </summary>
        public static System.Xml.XmlNode thayTheDuLieuTinh(XmlNode section, System.Collections.Generic.List<MapDiaBan> mapDiaBan, Dictionary<String,String> diaBanMoi, ref bool dataChange, int indexTen, int indexMa)
        {
            // lay tat ca rowdata
            String ROWDATA_XPATH = ".//RowData";

            XmlNodeList rowDatas = section.SelectNodes(ROWDATA_XPATH);

            foreach (XmlNode rowData in rowDatas)
            {
                //N%1%###...###Tháng 10 năm 2012 (12)
                List<String> rowDataAr = GeneralFunctions.SplitString2(rowData.InnerText, "###");
                if (rowDataAr.Count <= indexTen || rowDataAr.Count <= indexMa) continue;

                String tenCu = rowDataAr[indexTen];
                String maCu = rowDataAr[indexMa];

                if (String.IsNullOrEmpty(maCu)) continue;

                List<MapDiaBan> mapDiaBanTmp = mapDiaBan.FindAll(m => m.MaCu == maCu);
                if (mapDiaBanTmp == null || mapDiaBanTmp.Count != 1) continue;
                String maMoi = mapDiaBanTmp[0].MaMoi;

                // When no entry has the new code as its value, FirstOrDefault returns a default
                // pair whose Key is null, and that Key is what goes into the name field below.
                var diaBanTmp = diaBanMoi.FirstOrDefault(item=> item.Value == maMoi);
                // Rows already holding the new code are skipped before anything is written, so
                // dataChange stays false for them.
                if (rowDataAr[indexMa] == maMoi) continue; // neu ma moi = ma cu, thi ko thay doi

                rowDataAr[indexMa] = maMoi;
                rowDataAr[indexTen] = diaBanTmp.Key;
                rowData.InnerText = GeneralFunctions.ListToString(rowDataAr, "###");
                dataChange = true;
            }
            return section;
        }


        /// <summary>
        /// Walks the cells in order. A cell whose Controltype equals controltypeNew gives indexTen,
        /// and its SelectedValue names the CellID of the code cell. A later cell with that CellID
        /// gives indexMa. For example, with cells [A CellID=C1, B Controltype=X SelectedValue=C3, C
        /// CellID=C3] and controltypeNew X, indexTen is 1 and indexMa is 2. The method returns true
        /// only when both were found.
        /// </summary>
        public static bool timViTriTraCon(XmlNodeList cellNodes, String controltypeNew, ref int indexTen, ref int indexMa)
        {
            String SelectedValue_XPATH = "SelectedValue";
            String CellID_XPATH = "CellID";
            String Controltype_XPATH = "Controltype";

            // tim vi tri va ten the don vi hanh chinh tinh
            String cellidMaTinh = "";

            // The code cell must come after its name cell in the list, because cellidMaTinh is
            // empty until the name cell has been seen.
            for (int i = 0; i < cellNodes.Count; i++)
            {
                XmlNode cell = cellNodes[i];
                String cellid = cell.Attributes[CellID_XPATH] != null ? cell.Attributes[CellID_XPATH].Value : "";

                String controltypeTmp = cell.Attributes[Controltype_XPATH] != null ? cell.Attributes[Controltype_XPATH].Value : "";
                // A cell matching the control type is always taken as the name cell and never as
                // the code cell. If several cells match, the last one overwrites indexTen and the
                // target CellID.
                if (controltypeTmp == controltypeNew)
                {
                    indexTen = i;
                    cellidMaTinh = cell.Attributes[SelectedValue_XPATH] != null ? cell.Attributes[SelectedValue_XPATH].Value : "";
                }
                else if (!String.IsNullOrEmpty(cellidMaTinh) && cellid == cellidMaTinh)
                {
                    indexMa = i;
                }
            }
            // The check relies on callers passing -1, because the refs are written only on a
            // match.
            if (indexTen < 0 || indexMa < 0) return false;
            return true;
        }
        /// <summary>
        /// Clears area names and codes in static sections. Every body and header cell of the given
        /// Controltype has its Value emptied. When its SelectedValue points to exactly one cell
        /// with a non-empty Value, that code cell is emptied too and dataChange is set.
        /// </summary>
        public static System.Xml.XmlDocument XoaHuyenStatic(System.Xml.XmlDocument doc, String controltype, ref bool dataChange)
        {
            try
            {
                String value_XPATH = "Value";
                String SelectedValue_XPATH = "SelectedValue";

                String SECTION_XPATH = "/Sections/Section";
                String CELL_XPATH = ".//Cells/Cell";
                String HEADER_XPATH = ".//Header/Cell";

                // cay report
                XmlNodeList sections = doc.SelectNodes(SECTION_XPATH);

                foreach (XmlNode section in sections)
                {
                    XmlNodeList cells = section.SelectNodes(CELL_XPATH + "[@Controltype='" + controltype + "']");
                    foreach (Object o in cells)
                    {
                        XmlNode cellTen = (XmlNode)o;
                        // The name is cleared before the link is checked, so unlinked or ambiguous
                        // name cells are also emptied, without raising dataChange.
                        cellTen.Attributes[value_XPATH].Value = "";
                        String cellid = cellTen.Attributes[SelectedValue_XPATH].Value;
                        if (String.IsNullOrEmpty(cellid))
                        {
                            // ko chon dia phuong do la do cu
                        }
                        else
                        {
                            XmlNodeList cellMa = section.SelectNodes(CELL_XPATH + "[@CellID='" + cellid + "']");
                            if (cellMa == null || cellMa.Count != 1) continue;

                            var maCu = cellMa[0].Attributes[value_XPATH].Value;
                            if (String.IsNullOrEmpty(maCu)) continue;
                            // dataChange is raised only here, so clearing a name alone leaves the
                            // flag as it was.
                            cellMa[0].Attributes[value_XPATH].Value = "";
                            dataChange = true;
                        }
                    }
                    XmlNodeList headers = section.SelectNodes(HEADER_XPATH + "[@Controltype='" + controltype + "']");
                    foreach (Object o in headers)
                    {
                        XmlNode cellTen = (XmlNode)o;
                        // Header name cells are cleared in the same way, and their code is
                        // searched only among header cells.
                        cellTen.Attributes[value_XPATH].Value = "";
                        String cellid = cellTen.Attributes[SelectedValue_XPATH].Value;
                        if (String.IsNullOrEmpty(cellid))
                        {
                            // ko chon dia phuong do la do cu
                        }
                        else
                        {
                            XmlNodeList headerMa = section.SelectNodes(HEADER_XPATH + "[@CellID='" + cellid + "']");
                            if (headerMa == null || headerMa.Count != 1) continue;

                            var maCu = headerMa[0].Attributes[value_XPATH].Value;
                            if (String.IsNullOrEmpty(maCu)) continue;
                            headerMa[0].Attributes[value_XPATH].Value = "";
                            dataChange = true;
                        }
                    }
                }
                return doc;

            }
            catch (Exception ex)
            {
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Static version of the commune rewrite. The code cell linked through SelectedValue is
        /// mapped from old to new code, where exactly one mapping is required. The name cell then
        /// takes the TenXa of the commune with that code, and body cells are handled before header
        /// cells.
        /// </summary>
        public static System.Xml.XmlDocument ThayDoiMaTenDiaBanXaStatic(System.Xml.XmlDocument doc, System.Collections.Generic.List<MapDiaBan> mapDiaBan, System.Collections.Generic.List<DiaBanXa> diaBan, String controltype, ref bool dataChange)
        {
            try
            {
                String value_XPATH = "Value";
                String SelectedValue_XPATH = "SelectedValue";

                String SECTION_XPATH = "/Sections/Section";
                String CELL_XPATH = ".//Cells/Cell";
                String HEADER_XPATH = ".//Header/Cell";

                // cay report
                XmlNodeList sections = doc.SelectNodes(SECTION_XPATH);

                foreach (XmlNode section in sections)
                {
                    XmlNodeList cells = section.SelectNodes(CELL_XPATH + "[@Controltype='" + controltype + "']");
                    foreach (Object o in cells)
                    {
                        XmlNode cellTen = (XmlNode)o;
                        String tenCu = cellTen.Attributes[value_XPATH].Value;
                        String cellid = cellTen.Attributes[SelectedValue_XPATH].Value;
                        if (String.IsNullOrEmpty(cellid))
                        {
                            // ko chon dia phuong do la do cu
                        }
                        else
                        {
                            XmlNodeList cellMa = section.SelectNodes(CELL_XPATH + "[@CellID='" + cellid + "']");
                            if (cellMa == null || cellMa.Count != 1) continue;

                            String maCu = cellMa[0].Attributes[value_XPATH].Value;
                            // Empty codes mean no commune was chosen, so the cells are not
                            // touched.
                            if (String.IsNullOrEmpty(maCu)) continue;

                            List<MapDiaBan> mapDiaBanTmp = mapDiaBan.FindAll(m => m.MaCu == maCu);
                            // Zero or several mappings for the old code leave both cells
                            // unchanged.
                            if (mapDiaBanTmp == null || mapDiaBanTmp.Count != 1) continue;
                            String maMoi = mapDiaBanTmp[0].MaMoi;

                            DiaBanXa diaBanTmp = diaBan.Find(d => d.MaXa == maMoi);

                            // Skipped when the new code has no commune entry, or when the code
                            // cell already holds the new code.
                            if (diaBanTmp == null || cellMa[0].Attributes[value_XPATH].Value == maMoi) continue; // neu ma moi = ma cu, thi ko thay doi

                            // The code is written before the name, and both writes happen under
                            // the same check, so the pair stays consistent.
                            cellMa[0].Attributes[value_XPATH].Value = maMoi;
                            cellTen.Attributes[value_XPATH].Value = diaBanTmp.TenXa;
                            dataChange = true;
                        }

                    }
                    XmlNodeList headers = section.SelectNodes(HEADER_XPATH + "[@Controltype='" + controltype + "']");
                    foreach (Object o in headers)
                    {
                        XmlNode cellTen = (XmlNode)o;
                        String tenCu = cellTen.Attributes[value_XPATH].Value;
                        String cellid = cellTen.Attributes[SelectedValue_XPATH].Value;
                        if (String.IsNullOrEmpty(cellid))
                        {
                            // ko chon dia phuong do la do cu
                        }
                        else
                        {
                            XmlNodeList headerMa = section.SelectNodes(HEADER_XPATH + "[@CellID='" + cellid + "']");
                            if (headerMa == null || headerMa.Count != 1) continue;

                            String maCu = headerMa[0].Attributes[value_XPATH].Value;
                            if (String.IsNullOrEmpty(maCu)) continue;

                            List<MapDiaBan> mapDiaBanTmp = mapDiaBan.FindAll(m => m.MaCu == maCu);
                            if (mapDiaBanTmp == null || mapDiaBanTmp.Count != 1) continue;
                            String maMoi = mapDiaBanTmp[0].MaMoi;

                            DiaBanXa diaBanTmp = diaBan.Find(d => d.MaXa == maMoi);

                            // The same rule applies to header cells: a missing commune or an
                            // already current code leaves the header untouched.
                            if (diaBanTmp == null || headerMa[0].Attributes[value_XPATH].Value == maMoi) continue; // neu ma moi = ma cu, thi ko thay doi

                            headerMa[0].Attributes[value_XPATH].Value = maMoi;
                            cellTen.Attributes[value_XPATH].Value = diaBanTmp.TenXa;
                            dataChange = true;
                        }

                    }
                }
                return doc;

            }
            catch (Exception ex)
            {
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }


        /// <summary>
        /// Static version of the province rewrite. The old code in the linked code cell must map to
        /// exactly one new code, and the name cell gets the first diaBanMoi key whose value is that
        /// code.
        /// </summary>
        public static System.Xml.XmlDocument ThayDoiMaTenDiaBanTinhStatic(System.Xml.XmlDocument doc, System.Collections.Generic.List<MapDiaBan> mapDiaBan, Dictionary<String,String> diaBanMoi, String controltype, ref bool dataChange)
        {
            try
            {
                String value_XPATH = "Value";
                String SelectedValue_XPATH = "SelectedValue";
                String SECTION_XPATH = "/Sections/Section";
                String CELL_XPATH = ".//Cells/Cell";
                String HEADER_XPATH = ".//Header/Cell";

                // cay report
                XmlNodeList sections = doc.SelectNodes(SECTION_XPATH);

                foreach (XmlNode section in sections)
                {
                    XmlNodeList cells = section.SelectNodes(CELL_XPATH + "[@Controltype='" + controltype + "']");
                    foreach (Object o in cells)
                    {
                        XmlNode cellTen = (XmlNode)o;
                        String tenCu = cellTen.Attributes[value_XPATH].Value;
                        String cellid = cellTen.Attributes[SelectedValue_XPATH].Value;
                        if (String.IsNullOrEmpty(cellid))
                        {
                            // ko chon dia phuong do la do cu
                        }
                        else
                        {
                            XmlNodeList cellMa = section.SelectNodes(CELL_XPATH + "[@CellID='" + cellid + "']");
                            if (cellMa == null || cellMa.Count != 1) continue;

                            String maCu = cellMa[0].Attributes[value_XPATH].Value;
                            if (String.IsNullOrEmpty(maCu)) continue;

                            List<MapDiaBan> mapDiaBanTmp = mapDiaBan.FindAll(m => m.MaCu == maCu);
                            if (mapDiaBanTmp == null || mapDiaBanTmp.Count != 1) continue;
                            String maMoi = mapDiaBanTmp[0].MaMoi;

                            // If no key has this value, diaBanTmp is a default pair with a null
                            // Key, and that null is what the name cell is given below.
                            var diaBanTmp = diaBanMoi.FirstOrDefault(item => item.Value == maMoi);
                            
                            // The already-current check runs before the key is used, so cells
                            // holding the new code are left alone.
                            if (cellMa[0].Attributes[value_XPATH].Value == maMoi) continue; // neu ma moi = ma cu, thi ko thay doi

                            cellMa[0].Attributes[value_XPATH].Value = maMoi;
                            cellTen.Attributes[value_XPATH].Value = diaBanTmp.Key; // tenMoi
                            dataChange = true;
                        }

                    }
                    // lay du lieu tren header
                    XmlNodeList headers = section.SelectNodes(HEADER_XPATH + "[@Controltype='" + controltype + "']");
                    foreach (Object o in headers)
                    {
                        XmlNode cellTen = (XmlNode)o;
                        String tenCu = cellTen.Attributes[value_XPATH].Value;
                        String cellid = cellTen.Attributes[SelectedValue_XPATH].Value;
                        if (String.IsNullOrEmpty(cellid))
                        {
                            // ko chon dia phuong do la do cu
                        }
                        else
                        {
                            XmlNodeList headerMa = section.SelectNodes(HEADER_XPATH + "[@CellID='" + cellid + "']");
                            if (headerMa == null || headerMa.Count != 1) continue;

                            String maCu = headerMa[0].Attributes[value_XPATH].Value;
                            if (String.IsNullOrEmpty(maCu)) continue;

                            List<MapDiaBan> mapDiaBanTmp = mapDiaBan.FindAll(m => m.MaCu == maCu);
                            if (mapDiaBanTmp == null || mapDiaBanTmp.Count != 1) continue;
                            String maMoi = mapDiaBanTmp[0].MaMoi;

                            // Same lookup as for body cells, restricted to header cells of this
                            // section.
                            var diaBanTmp = diaBanMoi.FirstOrDefault(item => item.Value == maMoi);
                            if (headerMa[0].Attributes[value_XPATH].Value == maMoi) continue; // neu ma moi = ma cu, thi ko thay doi

                            headerMa[0].Attributes[value_XPATH].Value = maMoi;
                            cellTen.Attributes[value_XPATH].Value = diaBanTmp.Key; // tenMoi
                            dataChange = true;
                        }

                    }
                }
                return doc;

            }
            catch (Exception ex)
            {
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Loads old-to-new code pairs from an XML file, given relative to the
        /// HTKKConfig.INTERFACE_INI folder. Every Item element at any depth must carry MaCu and
        /// MaMoi attributes. A missing file, malformed XML or an Item without either attribute is
        /// logged, and the method returns null, so callers must check for null.
        /// </summary>
        public static List<MapDiaBan> getMapDiaBan(string pathFileMap)
        {
            // The path is joined with a literal backslash, so pathFileMap is expected to be
            // relative and without a leading separator.
            String fileMap = HTKKConfig.INTERFACE_INI + "\\" + pathFileMap;
            try
            {
                XDocument xDocMapping = XDocument.Load(fileMap);
                List<MapDiaBan> listTmp = xDocMapping.Descendants("Item")
                                .Select(item => new MapDiaBan
                                {
                                    MaCu = item.Attribute("MaCu").Value,
                                    MaMoi = item.Attribute("MaMoi").Value
                                })
                                .ToList();

                return listTmp;
            }
            catch(Exception)
            {
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + fileMap);
            }
            return null;
        }

        /// <summary>
        /// Shifts cell positions after dynamic sections that hold more rows than their template
        /// shows. For each dynamic section, nOff is its RowData count minus the RowDisplay of its
        /// first RowData. Cells with a Path in every later section marked Dynamic="0" then have the
        /// row number in CellID and CellID2 raised by nOff, in both the template and the data file.
        /// There is no catch here, so a missing Location node or a malformed CellID propagates to
        /// the caller.
        /// </summary>
        public static void FixRowStatic(System.Xml.XmlDocument xmlTemplate, ref System.Xml.XmlDocument xmlDataFile)
        {
            if (xmlTemplate == null || xmlDataFile == null) return;
            String SECTION_XPATH = "/Sections/Section";
            XmlNodeList sections = xmlDataFile.SelectNodes(SECTION_XPATH);
            // The loop stops before the last section, so that section is never treated as a
            // dynamic one, though it can still be shifted as a following section.
            for (int i = 0; i < sections.Count - 1; i++)
            {
                XmlNode section = sections[i];
                if (section.Attributes["Dynamic"] != null && section.Attributes["Dynamic"].Value == "1")
                {
                    XmlNodeList rowDataS = section.SelectNodes("RowData");
                    XmlNodeList dataLocationTemplateRowStart = section.SelectNodes("Location/DataLocationTemplateRowStart");
                    int nDataLocationTemplateRowStart = Convert.ToInt32(dataLocationTemplateRowStart[0].InnerText);
                    XmlNodeList dataLocationReportRowStart = section.SelectNodes("Location/DataLocationReportRowStart");
                    int nDataLocationReportRowStart = Convert.ToInt32(dataLocationReportRowStart[0].InnerText);

                    // With no RowData, or no RowDisplay attribute, the template is assumed to show
                    // one row.
                    int nRowDataTemplate = 1;
                    if (rowDataS.Count > 0)
                    {
                        nRowDataTemplate = rowDataS[0].Attributes["RowDisplay"] != null ? Convert.ToInt32(rowDataS[0].Attributes["RowDisplay"].Value) : 1;
                    }

                    // For example, 5 RowData lines against a RowDisplay of 2 give nOff 3. Zero or
                    // negative means nothing needs moving.
                    int nOff = rowDataS.Count - nRowDataTemplate;
                    if (nOff > 0)
                    {
                        // Every later static section is shifted, not only the one immediately
                        // after this dynamic section.
                        for (int j = i + 1; j < sections.Count; j++)
                        {
                            XmlNode secNext = sections[j];
                            if (secNext.Attributes["Dynamic"] != null && secNext.Attributes["Dynamic"].Value == "0")
                            {
                                foreach (XmlNode cellParentChild in secNext.ChildNodes)
                                {
                                    foreach (XmlNode cell in cellParentChild.ChildNodes)
                                    {
                                        String attrName = cell.Attributes["Path"] != null ? cell.Attributes["Path"].Value : "";
                                        if (String.IsNullOrEmpty(attrName)) continue;

                                        XmlNodeList allCells = xmlTemplate.SelectNodes("/Sections/Section/Cells/Cell");
                                        if (allCells == null || allCells.Count == 0) continue;

                                        // Every template cell must carry a Path attribute, because
                                        // the lambda reads its Value without a null check.
                                        XmlNode cellParent = allCells.Cast<XmlNode>().FirstOrDefault(f => f.Attributes["Path"].Value == attrName);
                                        if (cellParent != null)
                                        {
                                            String cellID = cellParent.Attributes["CellID"].Value;
                                            String[] ar1 = cellID.Split('_');
                                            // CellIDs without an underscore are left as they are.
                                            // Only the first two parts are kept, so "A_1_2" would
                                            // be rebuilt as "A_" followed by the new number.
                                            if (ar1.Count() > 1)
                                            {
                                                int off1 = Convert.ToInt32(ar1[1]);
                                                int newOff = off1 + nOff;
                                                // Rows before the template's data start row keep
                                                // their number. For example, with start row 10 and
                                                // nOff 3, "C_15" becomes "C_18" but "C_5" stays.
                                                if (off1 < nDataLocationTemplateRowStart)
                                                {
                                                    newOff = off1;
                                                }
                                                String newCell = ar1[0] + "_" + newOff;
                                                cellParent.Attributes["CellID"].Value = newCell;
                                                // The template cell is rewritten as well, so a later
                                                // dynamic section in this loop, or another call with
                                                // the same template, shifts from the already shifted
                                                // value.
                                                cell.Attributes["CellID"].Value = newCell;
                                            }
                                            // CellID2 is handled the same way but measured against
                                            // DataLocationReportRowStart. The template cell must
                                            // have this attribute, and the data cell must also
                                            // have it when an underscore is present.
                                            String cellID2 = cellParent.Attributes["CellID2"].Value;
                                            String[] ar2 = cellID2.Split('_');
                                            if (ar2.Count() > 1)
                                            {
                                                int off2 = Convert.ToInt32(ar2[1]);
                                                int newOff = off2 + nOff;
                                                if (off2 < nDataLocationReportRowStart)
                                                {
                                                    newOff = off2;
                                                }
                                                String newCell = ar2[0] + "_" + newOff;
                                                cellParent.Attributes["CellID2"].Value = newCell;
                                                cell.Attributes["CellID2"].Value = newCell;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the old cell's row number minus the new cell's row number, taken from the part
        /// after the first underscore of each CellID. For example, new "C_10" and old "C_13" give
        /// 3. A missing node or an empty CellID gives 0, and a CellID without an underscore or with
        /// a non-numeric part is logged and also gives 0.
        /// </summary>
        public static int TinhOffset(XmlNode itemNew, XmlNode itemOld)
        {
            try
            {
                int offSet = 0;
                if (itemOld != null && itemNew != null)
                {
                    String attrValue1 = itemNew.Attributes["CellID"] == null ? "" : itemNew.Attributes["CellID"].Value;
                    String attrValue2 = itemOld.Attributes["CellID"] == null ? "" : itemOld.Attributes["CellID"].Value;
                    if (!String.IsNullOrEmpty(attrValue1) && !String.IsNullOrEmpty(attrValue2))
                    {
                        String[] cellArr1 = attrValue1.Split('_');
                        String[] cellArr2 = attrValue2.Split('_');
                        offSet = Convert.ToInt32(cellArr2[1]) - Convert.ToInt32(cellArr1[1]);
                    }
                }
                return offSet;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return 0;
            }
        }
        /// <summary>
        /// Adds offset to the number after the first underscore when attrName contains "CellID",
        /// which includes CellID2. For example, "C_10" with offset 3 becomes "C_13". Other
        /// attributes, and values that fail to parse, come back unchanged, and parse failures are
        /// logged.
        /// </summary>
        public static String SetOffsetForCellIdOld(String attrValue, String attrName, int offset)
        {
            try
            {
                if (attrName.IndexOf("CellID") >= 0)
                {
                    String[] attrValues = attrValue.Split('_');
                    int nValue = Convert.ToInt32(attrValues[1]);
                    nValue += offset;
                    // Parts after a second underscore are dropped in the rebuilt value.
                    return attrValues[0] + "_" + nValue;
                }
                else
                {
                    return attrValue;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return attrValue;
            }
        }
    }
}

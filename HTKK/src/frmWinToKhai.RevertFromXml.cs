/*
 * Restores the last sheet of the declaration form from the XML mapping held in _mapMct. For each
 * table on that sheet, the code reads a record code from a fixed column, turns it into an XML
 * sheet index and writes that index back to the sheet. It then matches each data row to exactly
 * one mapping node by code and caption, using GetTablePathFromPrefix_01_1_KHBS to narrow
 * duplicates by a sub-item prefix. Each matched node goes to the dynamic or static revert helpers,
 * and summary-sheet passes, locking and totals follow once all tables are done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Linq;
#region << [MessageToSignXmlLib librairies & sample test] >>
using System.Reflection;
using System.Windows.Forms;
using System.Web.Services.Description;

#endregion

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Microsoft.Win32;
using TAX.HTKK.Business;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using System.Resources;
using System.Web.Services;
using System.Management;
using Ionic.Zip;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.Pkcs;
using System.Web.Services.Protocols;
using System.Security.Cryptography;
using FarPoint.Win;
using FarPoint.Excel;

namespace HTKK {
    public partial class frmWinToKhai : Form {

        /// <summary>
        /// Errors are caught per row, per table and for the whole method, so one bad row or table
        /// is logged and the rest still run.
        /// </summary>
        public void RevertFromXml() {
            try {
                // The code subtracts 1 from each of these column indexes before reading cells, so
                // they are used as one-based.
                var iColMaHS = HTKKFile.ColumnLettersToIndex("BT");
                var iColChiTieu = HTKKFile.ColumnLettersToIndex("BS");
                var iColNoidung = HTKKFile.ColumnLettersToIndex("BH");
                var iColMaMCNS = HTKKFile.ColumnLettersToIndex("BG");
                var iColMaTM = HTKKFile.ColumnLettersToIndex("BL");
                var iColMaLoaiHinh = HTKKFile.ColumnLettersToIndex("BF");
                var iColMCQuanLy = HTKKFile.ColumnLettersToIndex("BJ");

                // Only the last entry of SheetInfos is processed, and the same index selects both
                // the spread sheet and its table layout.
                var sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                var fpSheet = winFpSpread.Sheets[sheetIndex];
                var tables = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables;
                // Without a loaded mapping there is nothing to revert, so the method returns
                // before the allocation marking.
                if (_mapMct == null) return;
                DanhDauNeuCoPhanBo(fpSheet, _mapMct);

                foreach (var table in tables) {
                    try {
                        var sheetIndex_XML = "0";
                        var colIndexSheets = table.Header.StaticCells;
                        // Tables with no static header cells are skipped; the second static cell's
                        // row is the one holding the record code.
                        if (colIndexSheets.Count == 0) {
                            continue;
                        }
                        var rowIndexMaHS = colIndexSheets[1].CellTemplate.RowIndex;
                        var rowTableStart_Table = table.Location.DataLocationTemplateRowStart;
                        
                        var maHS = fpSheet.Cells[rowIndexMaHS - 1, iColMaHS - 1].Text.Trim();
                        // An empty sheet name skips the table, and "0" is used directly as the XML
                        // index.
                        var sheetName = GetSheetNameOrSheetIndexFromMaHoSo_01_1_KHBS(maHS);
                        if (string.IsNullOrEmpty(sheetName)) continue;
                        if (sheetName == "0") sheetIndex_XML = sheetName;
                        else {
                            var firstNodeSheet = _mapMct.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => node.Attributes["SheetName"] != null && node.Attributes["SheetName"].Value.Trim() == sheetName);
                            // If no node carries the sheet name, sheetIndex_XML keeps its default
                            // "0". The check below only catches a node whose SheetIndex attribute
                            // is blank.
                            if (firstNodeSheet != null) sheetIndex_XML = firstNodeSheet.Attributes["SheetIndex"].Value.Trim();
                        }
                        if (string.IsNullOrEmpty(sheetIndex_XML)) continue;
                        // The resolved XML index is written into column BS of the record-code row.
                        fpSheet.Cells[rowIndexMaHS - 1, iColChiTieu - 1].Value = sheetIndex_XML;
                        // Data rows are laid out consecutively from the table's template start
                        // row, one per entry in RowsValues.
                        for (int i = 0; i < table.RowsValues.Count; i++) {
                            try {
                                var rowDataIndexInTable_Table = rowTableStart_Table + i;
                                var mct = fpSheet.Cells[rowDataIndexInTable_Table - 1, iColMaMCNS - 1].Text.Trim();
                                var caption = fpSheet.Cells[rowDataIndexInTable_Table - 1, iColNoidung - 1].Text.Trim();
                                var prefixPath = "";

                                var tieumuc = "";
                                var mh = fpSheet.Cells[rowDataIndexInTable_Table - 1, iColMaLoaiHinh - 1].Text.Trim();
                                var tm1157 = fpSheet.Cells[rowDataIndexInTable_Table - 1, iColMaTM - 1].Text.Trim();
                                var mql = fpSheet.Cells[rowDataIndexInTable_Table - 1, iColMCQuanLy - 1].Text.Trim();

                                var lstPrefix = new List<string>();
                                // Prefix matching is not used for menu N8.
                                if (WinSettings.MenuID != "N8") {
                                    // The full sub-item text becomes the prefix only when a type
                                    // code or management code is also present on the row.
                                    if (!string.IsNullOrEmpty(tm1157) && (!string.IsNullOrEmpty(mh) || !string.IsNullOrEmpty(mql))) {
                                        prefixPath = tm1157;
                                    }
                                    // Otherwise, sub-item text containing " - " is split into
                                    // parts for stepwise matching further down.
                                    if (string.IsNullOrEmpty(prefixPath) && !string.IsNullOrEmpty(tm1157) && tm1157.Contains(" - ")) {
                                        var tildeData = GeneralFunctions.SplitString(tm1157, " - ");
                                        if (tildeData.Count > 0) lstPrefix = tildeData;
                                    }
                                }
                                // This continue moves on to the next row; rows without a code or
                                // caption are not reverted.
                                if (string.IsNullOrEmpty(mct) || string.IsNullOrEmpty(caption) || _mapMct == null) continue;
                                // When the sub-item column is empty, it is taken from the caption.
                                // For "ABC - Tiểu mục 1234", tieumuc becomes "1234" and the
                                // caption becomes "ABC".
                                if (caption.Contains(" - Tiểu mục") && string.IsNullOrEmpty(tm1157)) {//lấy tm bên caption nếu ở excel k có ghi tm
                                    var tachchuoi = caption.Split(' ');
                                    tieumuc = tachchuoi[tachchuoi.Count() - 1];
                                    caption = caption.Substring(0, caption.LastIndexOf(" - Tiểu mục " + tieumuc)).Trim();
                                }
                                XmlNode nodeData = null;
                                var captionKey = "";
                                // The first candidates are the nodes whose MCT and Caption both
                                // match exactly. The query is lazy, so every Count() re-scans the
                                // child nodes.
                                var dataMcts = _mapMct.ChildNodes.Cast<XmlNode>().Where(node => node.Attributes["MCT"] != null && node.Attributes["MCT"].Value.Trim() == mct && node.Attributes["Caption"] != null && node.Attributes["Caption"].Value.Trim() == caption);
                                // When several nodes match, the resolved table path selects a new
                                // candidate set, and a node is accepted only if exactly one has
                                // that path.
                                if (!string.IsNullOrEmpty(prefixPath) && dataMcts.Count() > 1) {//nếu mã loại hình có giá trị
                                    var tablePath = GetTablePathFromPrefix_01_1_KHBS(dataMcts, int.Parse(sheetIndex_XML), prefixPath);
                                    if (!string.IsNullOrEmpty(tablePath)) {
                                        dataMcts = _mapMct.ChildNodes.Cast<XmlNode>().Where(node => node.Attributes["TablePath"] != null && node.Attributes["TablePath"].Value.Trim() == tablePath);
                                        if (dataMcts != null && dataMcts.Count() == 1) nodeData = dataMcts.FirstOrDefault();
                                    }
                                }
                                // Prefixes are grown part by part: parts "A", "B", "C" are tried
                                // as "A", "A - B", "A - B - C", stopping at the first unique
                                // match. dataMcts is replaced even when the match is not unique,
                                // so later attempts search that narrower set.
                                if (nodeData == null && lstPrefix.Count > 0 && dataMcts.Count() > 1) {
                                    var tm57 = "";
                                    foreach (var prefix in lstPrefix) {
                                        var t = prefix;
                                        tm57 = (!string.IsNullOrEmpty(tm57)) ? tm57 + " - " + t : t;
                                        // int.Parse throws on a non-numeric sheet index; the
                                        // row-level catch logs it and moves on.
                                        var tablePath = GetTablePathFromPrefix_01_1_KHBS(dataMcts, int.Parse(sheetIndex_XML), tm57);
                                        if (!string.IsNullOrEmpty(tablePath)) {
                                            dataMcts = _mapMct.ChildNodes.Cast<XmlNode>().Where(node => node.Attributes["TablePath"] != null && node.Attributes["TablePath"].Value.Trim() == tablePath);
                                            if (dataMcts != null && dataMcts.Count() == 1) {
                                                nodeData = dataMcts.FirstOrDefault();
                                                break;
                                            }
                                        }
                                    }
                                }
                                // If still not unique, the search is repeated with a key built by
                                // GeneralFunctions.FormatKey2 from code and caption, using the
                                // same two narrowing steps.
                                if (nodeData == null && (dataMcts == null || (dataMcts != null && dataMcts.Count() != 1))) {//nếu trùng lần nữa thì dùng mã + caption không bao gồm info
                                    captionKey = GeneralFunctions.FormatKey2(mct, caption, " - ");
                                    dataMcts = _mapMct.ChildNodes.Cast<XmlNode>().Where(node => node.Attributes["MCT"] != null && node.Attributes["MCT"].Value.Trim() == mct && node.Attributes["Caption"] != null && node.Attributes["Caption"].Value.Trim() == captionKey);
                                    if (!string.IsNullOrEmpty(prefixPath) && dataMcts.Count() > 1) {//nếu mã loại hình có giá trị
                                        var tablePath = GetTablePathFromPrefix_01_1_KHBS(dataMcts, int.Parse(sheetIndex_XML), prefixPath);
                                        if (!string.IsNullOrEmpty(tablePath)) {
                                            dataMcts = _mapMct.ChildNodes.Cast<XmlNode>().Where(node => node.Attributes["TablePath"] != null && node.Attributes["TablePath"].Value.Trim() == tablePath);
                                            if (dataMcts != null && dataMcts.Count() == 1) nodeData = dataMcts.FirstOrDefault();
                                        }
                                    }
                                    if (nodeData == null && lstPrefix.Count > 0 && dataMcts.Count() > 1) {
                                        var tm57 = "";
                                        foreach (var prefix in lstPrefix) {
                                            var t = prefix;
                                            tm57 = (!string.IsNullOrEmpty(tm57)) ? tm57 + " - " + t : t;
                                            var tablePath = GetTablePathFromPrefix_01_1_KHBS(dataMcts, int.Parse(sheetIndex_XML), tm57);
                                            if (!string.IsNullOrEmpty(tablePath)) {
                                                dataMcts = _mapMct.ChildNodes.Cast<XmlNode>().Where(node => node.Attributes["TablePath"] != null && node.Attributes["TablePath"].Value.Trim() == tablePath);
                                                if (dataMcts != null && dataMcts.Count() == 1) {
                                                    nodeData = dataMcts.FirstOrDefault();
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                // A row is reverted only when exactly one candidate remains.
                                if (nodeData == null && (dataMcts == null || (dataMcts != null && dataMcts.Count() != 1))) {
                                    continue;
                                }
                                if (nodeData == null && dataMcts != null && dataMcts.Count() == 1) nodeData = dataMcts.FirstOrDefault();
                                // A missing Dynamic attribute counts as -1. Only the value 1 takes
                                // the dynamic path (header first, then rows), and every other
                                // value is reverted as static together with the extracted
                                // sub-item.
                                var dynamic = nodeData.Attributes["Dynamic"] == null ? -1 : Convert.ToInt32(nodeData.Attributes["Dynamic"].Value);
                                if (dynamic == 1) {
                                    RevertDynamicHeaderFromXml_01_1_KHBS(nodeData, rowDataIndexInTable_Table);
                                    RevertDynamicFromXml_01_1_KHBS(nodeData, rowDataIndexInTable_Table);
                                } else RevertStaticFromXml_01_1_KHBS(nodeData, rowDataIndexInTable_Table, tieumuc);
                            }
                            catch (Exception exInside) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, exInside); }
                        }
                        // The table template is reindexed after all its rows, even if some rows
                        // failed and were logged.
                        WinSpreadProcess.fpSpReindexingTableTemplate(fpSheet, table);
                    }
                    catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
                }
                // These summary-sheet passes run once, after every table of the last sheet has
                // been processed.
                RevertDynamicFromXml_01_KHBS();
                RevertPhanBo_01_KHBS();
                LockUnlock_01_1_KHBS();
                //count tổng các sheet ghi vô ô tổng hợp
                WinDoWorkEvent.SetUpDataKhbs(winFpSpread, WinSettings.TTPeriodInfo, true, WinSettings.HTKKHeaderInfo);
                // The flag is set only when nothing above threw, because an exception jumps
                // straight to the outer catch.
                isClickTongHopKHBS = true;
            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
        }      

        /// <summary>
        /// Returns a table path for the given prefix among several candidate nodes, or "" when the
        /// prefix is empty, there are fewer than two nodes, nothing matches, or an exception is
        /// logged. The sheetIndex selects both the table layout and the spread sheet that is
        /// searched.
        /// </summary>
        public string GetTablePathFromPrefix_01_1_KHBS(IEnumerable<XmlNode> nodes, int sheetIndex, string prefix) {
            try {
                // With a single candidate there is nothing to tell apart, so no lookup is done.
                if (!string.IsNullOrEmpty(prefix) && nodes != null && nodes.Count() > 1) {
                    foreach (var nodeNode in nodes) {
                        // Nodes are tried in order, and for each node every table of the sheet is
                        // checked; the first hit wins.
                        foreach (var tableInfo in WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables) {
                            var prefixInNode = nodeNode.Attributes["Prefix"] == null ? "" : nodeNode.Attributes["Prefix"].Value.Trim();
                            // A node whose own Prefix equals the prefix returns that node's
                            // TablePath. Because this check does not depend on the table, it
                            // decides on the first table iteration.
                            if (!string.IsNullOrEmpty(prefixInNode) && prefixInNode == prefix) {
                                return nodeNode.Attributes["TablePath"] == null ? "" : nodeNode.Attributes["TablePath"].Value.Trim();
                            }
                            var prefixPath = nodeNode.Attributes["PrefixPath"] == null ? "" : nodeNode.Attributes["PrefixPath"].Value.Trim();
                            if (!string.IsNullOrEmpty(prefixPath)) {
                                // PrefixPath names a cell key in the table's row layout, and that
                                // cell's column is searched for rows whose value matches the
                                // prefix.
                                var caption = tableInfo.RowsInfo.Cells.FirstOrDefault(c => c.CellTemplate.CellKey == prefixPath);
                                if (caption != null) {
                                    var rs = GeneralFunctions.GetRowIndexInSViewByCompare(winFpSpread.Sheets[sheetIndex], tableInfo, caption.CellTemplate.ColIndex, prefix);
                                    if (rs.Count > 0) {
                                        // On a row hit, the table's own path is returned, not the
                                        // node's TablePath attribute.
                                        return tableInfo.TablePath;
                                    }
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
            return "";
        }
    }
}

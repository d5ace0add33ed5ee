/*
 * Builds rows in the table at ToTableindex on the last sheet for each dynamicheader01_1_KHBS table
 * of the sheet that the mapping node names, writing a row only where the earlier value and the
 * current value of the tracked cell differ. The first pass walks the current sheet's tables and
 * matches each one to an earlier table in KHBS_LanTruoc by its header key values. The second pass
 * walks the earlier tables and adds those not already present in the target table, looking up the
 * current value from the matching current table. Both passes share nextRow as the running row
 * offset, so it must start at the count of rows already written, and the returned value is meant
 * for the next call. A failing table is logged and skipped; any other failure is logged and the
 * offset reached so far is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services.Description;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

using HTKK;

using TAX.HTKK.Business;
using TAX.HTKK.Utilities;

using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
	public partial class frmWinToKhai : Form
	{
		private int CollectionDynamicHeader01_1_KHBS(XmlNode mapCt, int ToTableindex, int nextRow, HTKKCMCSheetInfo KHBS_LanTruoc)
		{
			// Declared outside the try so that every catch block can put the sheet name and
			// formula code into its log message.
			string name = "";
			string macongthuc = "";
			try
			{
				if (mapCt == null)
				{
					return nextRow;
				}
				// A missing SheetIndex gives -1. A missing string attribute becomes "" and the
				// others are trimmed.
				int sheetIndex = ((mapCt.Attributes["SheetIndex"] == null) ? (-1) : Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value));
				name = ((mapCt.Attributes["SheetName"] == null) ? "" : mapCt.Attributes["SheetName"].Value.ToString().Trim());
				string tablePath = ((mapCt.Attributes["TablePath"] == null) ? "" : mapCt.Attributes["TablePath"].Value.ToString().Trim());
				macongthuc = ((mapCt.Attributes["MCT"] == null) ? "" : mapCt.Attributes["MCT"].Value.ToString().Trim());
				string mCTPath = ((mapCt.Attributes["MCTPath"] == null) ? "" : mapCt.Attributes["MCTPath"].Value.ToString().Trim());
				string TCTPath = ((mapCt.Attributes["TCTPath"] == null) ? "" : mapCt.Attributes["TCTPath"].Value.ToString().Trim());
				string maTCTPath = ((mapCt.Attributes["MaTCTPath"] == null) ? "" : mapCt.Attributes["MaTCTPath"].Value.ToString().Trim());
				string LoaiThue = ((mapCt.Attributes["LoaiThue"] == null) ? "" : mapCt.Attributes["LoaiThue"].Value.Trim());
				string ElementCaption = ((mapCt.Attributes["Caption"] == null) ? "" : mapCt.Attributes["Caption"].Value.ToString().Trim());
				string dVTPath = ((mapCt.Attributes["DVTPath"] != null) ? mapCt.Attributes["DVTPath"].Value.ToString().Trim() : "");
				string maDVTPath = ((mapCt.Attributes["MaDVTPath"] != null) ? mapCt.Attributes["MaDVTPath"].Value.ToString().Trim() : "");
				string loaiChiTieu = ((mapCt.Attributes["LoaiChiTieu"] != null) ? mapCt.Attributes["LoaiChiTieu"].Value.ToString().Trim() : "");
				string manual = ((mapCt.Attributes["Manual"] != null) ? mapCt.Attributes["Manual"].Value.ToString().Trim() : "");
				string prefixPath = ((mapCt.Attributes["PrefixPath"] != null) ? mapCt.Attributes["PrefixPath"].Value.ToString().Trim() : "");
				string prefix = ((mapCt.Attributes["Prefix"] != null) ? mapCt.Attributes["Prefix"].Value.ToString().Trim() : "");
				// Convert.ToInt32 throws on non-numeric text, so a bad NopThua value lands in the
				// outer catch before any row is written.
				int nopThua = ((mapCt.Attributes["NopThua"] != null) ? Convert.ToInt32(mapCt.Attributes["NopThua"].Value.ToString().Trim()) : 0);
				// The column numbers are used 1-based: every cell access subtracts 1, and helper
				// methods are passed the column as it is.
				int iColB = HTKKFile.ColumnLettersToIndex("B");
				int iColH = HTKKFile.ColumnLettersToIndex("H");
				int iColBY = HTKKFile.ColumnLettersToIndex("BY");
				int iColP = HTKKFile.ColumnLettersToIndex("P");
				int iColR = HTKKFile.ColumnLettersToIndex("R");
				int iColV = HTKKFile.ColumnLettersToIndex("V");
				int iColZ = HTKKFile.ColumnLettersToIndex("Z");
				int iColAD = HTKKFile.ColumnLettersToIndex("AD");
				int iColAH = HTKKFile.ColumnLettersToIndex("AH");
				int iColCA = HTKKFile.ColumnLettersToIndex("CA");
				int iColBR = HTKKFile.ColumnLettersToIndex("BR");
				int iColBS = HTKKFile.ColumnLettersToIndex("BS");
				int iColBT = HTKKFile.ColumnLettersToIndex("BT");
				int iColG = HTKKFile.ColumnLettersToIndex("G");
				int iColBV = HTKKFile.ColumnLettersToIndex("BV");
				int iColBX = HTKKFile.ColumnLettersToIndex("BX");
				int iColBW = HTKKFile.ColumnLettersToIndex("BW");
				int iColBD = HTKKFile.ColumnLettersToIndex("BD");
				int iColBN = HTKKFile.ColumnLettersToIndex("BN");
				int iColBO = HTKKFile.ColumnLettersToIndex("BO");
				int iColBM = HTKKFile.ColumnLettersToIndex("BM");
				int iColBQ = HTKKFile.ColumnLettersToIndex("BQ");
				int iColBL = HTKKFile.ColumnLettersToIndex("BL");
				int iColCE = HTKKFile.ColumnLettersToIndex("CE");
				HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
				// Earlier tables of the same CMC type, matched case-insensitively. This list is
				// null when no earlier sheet info is given, and then the second pass is skipped.
				List<HTKKCMCTableInfo> list = ((KHBS_LanTruoc != null) ? KHBS_LanTruoc.Tables.Where((HTKKCMCTableInfo _tb) => _tb.CMCType.ToLower().Trim() == "dynamicheader01_1_KHBS".ToLower().Trim()).ToList() : null);
				FarPoint.Win.Spread.SheetView sheetView = ((sheetInfo == null) ? null : winFpSpread.Sheets[sheetIndex]);
				// Tables of the current sheet whose CMCType equals dynamicheader01_1_KHBS in any
				// letter case. When the sheet info is missing, both this list and sheetView are
				// null and the first pass is skipped.
				List<HTKKCMCTableInfo> list2 = ((sheetInfo == null) ? null : sheetInfo.Tables.Where((HTKKCMCTableInfo _tb) => _tb.CMCType.ToLower().Trim() == "dynamicheader01_1_KHBS".ToLower().Trim()).ToList());
				if (list2 != null)
				{
					for (int i = 0; i < list2.Count; i++)
					{
						try
						{
							HTKKCMCTableInfo tableInfo = list2[i];
							if (tableInfo == null || tableInfo.Header == null || tableInfo.Header.StaticCells == null || tableInfo.Header.StaticCells.Count == 0)
							{
								continue;
							}
							List<HTKKCMCCellInfo> list3 = new List<HTKKCMCCellInfo>();
							List<int> list4 = new List<int>();
							// TCTPath holds the key cell paths joined by "###". For example,
							// "a###b" yields the paths a and b, and their cell values together
							// identify one table instance.
							List<string> pathList = GeneralFunctions.SplitString(TCTPath, "###");
							foreach (string path in pathList)
							{
								HTKKCMCCellInfo hTKKCMCCellInfo = tableInfo.Header.StaticCells.FirstOrDefault((HTKKCMCCellInfo _cell) => _cell.Path.ToLower() == path.ToLower());
								int item = tableInfo.Header.StaticCells.FindIndex((HTKKCMCCellInfo _cell) => _cell.Path.ToLower() == path.ToLower());
								list3.Add(hTKKCMCCellInfo);
								list4.Add(item);
							}
							// A table is skipped unless the first key path exists in its header. A
							// later path that is missing still adds a null entry.
							if (list3.Count == 0 || (list3.Count > 0 && list3[0] == null))
							{
								continue;
							}
							List<string> rowValueList = new List<string>();
							if (sheetView != null)
							{
								foreach (HTKKCMCCellInfo hTKKCMCCellInfo2 in list3)
								{
									// The CellTemplate row and column are 1-based, hence the -1
									// when indexing the sheet.
									object value7 = sheetView.Cells[hTKKCMCCellInfo2.CellTemplate.RowIndex - 1, hTKKCMCCellInfo2.CellTemplate.ColIndex - 1].Value;
									string item2 = FormatValueDieuChinhStatic(hTKKCMCCellInfo2, value7);
									rowValueList.Add(item2);
								}
							}
							HTKKCMCCellInfo hTKKCMCCellInfo3 = tableInfo.Header.StaticCells.FirstOrDefault((HTKKCMCCellInfo _cell) => _cell.Path.ToLower() == prefixPath.ToLower());
							int num26 = tableInfo.Header.StaticCells.FindIndex((HTKKCMCCellInfo _cell) => _cell.Path.ToLower() == prefixPath.ToLower());
							object obj = null;
							// A non-null prefix cell value is added to both the key paths and the
							// key values, so the lookup of the earlier table below also has to
							// match on the prefix.
							if (!string.IsNullOrEmpty(prefixPath) && hTKKCMCCellInfo3 != null)
							{
								obj = ((sheetView == null) ? null : sheetView.Cells[hTKKCMCCellInfo3.CellTemplate.RowIndex - 1, hTKKCMCCellInfo3.CellTemplate.ColIndex - 1].Value);
								if (obj != null)
								{
									if (!pathList.Contains(prefixPath))
									{
										pathList.Add(prefixPath);
									}
									rowValueList.Add(obj.ToString());
								}
							}
							// This finds the earlier table whose header key values equal the
							// current ones. When there is no match, the earlier value further down
							// falls back to a formatted empty string.
							HTKKCMCTableInfo tableByHeader = GeneralFunctions.GetTableByHeader(list, pathList, rowValueList);
							int num27 = ((tableByHeader == null) ? (-1) : tableByHeader.Header.StaticCells.FindIndex((HTKKCMCCellInfo _ps) => _ps.Path.ToLower() == mCTPath.ToLower().Trim()));
							// The first header cell with control type 113, 114, 1023 or 101. Its
							// display value becomes text4 and is written to column BY.
							HTKKCMCCellInfo hTKKCMCCellInfo4 = tableInfo.Header.StaticCells.FirstOrDefault((HTKKCMCCellInfo _cell) => _cell.Controltype.ToLower().Trim() == "113" || _cell.Controltype.ToLower().Trim() == "114" || _cell.Controltype.ToLower().Trim() == "1023" || _cell.Controltype.ToLower().Trim() == "101");
							int num28 = tableInfo.Header.StaticCells.FindIndex((HTKKCMCCellInfo _cell) => _cell.Controltype.ToLower().Trim() == "113" || _cell.Controltype.ToLower().Trim() == "114" || _cell.Controltype.ToLower().Trim() == "1023" || _cell.Controltype.ToLower().Trim() == "101");
							// The tracked cell depends on the checkbox. When it is checked, the
							// path must end in the longer "dodcc" suffix; otherwise it must end in
							// the plain "do" suffix.
							HTKKCMCCellInfo cellMCTToKhaiDieuChinh = (ck_MCT_ToKhaiDieuChinh.Checked ? tableInfo.Header.StaticCells.FirstOrDefault((HTKKCMCCellInfo _cell) => _cell.Path.ToLower().EndsWith("mctokhaiguincctincunglldodcc")) : tableInfo.Header.StaticCells.FirstOrDefault((HTKKCMCCellInfo _cell) => _cell.Path.ToLower().EndsWith("mctokhaiguincctincunglldo")));
							int num29 = (ck_MCT_ToKhaiDieuChinh.Checked ? tableInfo.Header.StaticCells.FindIndex((HTKKCMCCellInfo _cell) => _cell.Path.ToLower().EndsWith("mctokhaiguincctincunglldodcc")) : tableInfo.Header.StaticCells.FindIndex((HTKKCMCCellInfo _cell) => _cell.Path.ToLower().EndsWith("mctokhaiguincctincunglldo")));
							// The cells with control type 104 and with the GCN path suffixes are
							// read only for the menu IDs tested further down, and go to columns AH
							// and CA.
							HTKKCMCCellInfo hTKKCMCCellInfo5 = tableInfo.Header.StaticCells.FirstOrDefault((HTKKCMCCellInfo _cell) => _cell.Controltype.ToLower().Trim() == "104");
							int num30 = tableInfo.Header.StaticCells.FindIndex((HTKKCMCCellInfo _cell) => _cell.Controltype.ToLower().Trim() == "104");
							HTKKCMCCellInfo hTKKCMCCellInfo6 = tableInfo.Header.StaticCells.FirstOrDefault((HTKKCMCCellInfo _cell) => _cell.Path.ToLower().EndsWith("gcntttheottnddldkhthonngahtiduassesogcn") || _cell.Path.ToLower().EndsWith("gcntttheottnddldkhthonngahtiduassesogcnldtd"));
							int num31 = tableInfo.Header.StaticCells.FindIndex((HTKKCMCCellInfo _cell) => _cell.Path.ToLower().EndsWith("gcntttheottnddldkhthonngahtiduassesogcn") || _cell.Path.ToLower().EndsWith("gcntttheottnddldkhthonngahtiduassesogcnldtd"));
							string text4 = ((sheetView == null || hTKKCMCCellInfo4 == null) ? "" : Convert.ToString(sheetView.Cells[hTKKCMCCellInfo4.CellTemplate.RowIndex - 1, hTKKCMCCellInfo4.CellTemplate.ColIndex - 1].Value));
							// The target is always the last sheet info and its matching spread
							// sheet. Rows go into the table at ToTableindex, which starts at
							// DataLocationTemplateRowStart.
							int iCountKHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
							FarPoint.Win.Spread.SheetView svChiTieu = winFpSpread.Sheets[iCountKHBS];
							HTKKCMCTableInfo hTKKCMCTableInfo = WinSettings.ToKhaiInfo.SheetInfos[iCountKHBS].Tables[ToTableindex];
							int dataLocationTemplateRowStart = hTKKCMCTableInfo.Location.DataLocationTemplateRowStart;
							ICellType type = svChiTieu.Cells[0, 0].CellType;
							TextCellType textCellType = new TextCellType();
							string valueDBT = "";
							// The earlier value is read from the cell in the matched earlier table
							// that has the same path as the tracked cell, and it is formatted the
							// way that cell requires.
							if (tableByHeader != null)
							{
								HTKKCMCCellInfo hTKKCMCCellInfo7 = tableByHeader.Header.StaticCells.FirstOrDefault((HTKKCMCCellInfo _cell) => _cell.Path.ToLower().Trim() == cellMCTToKhaiDieuChinh.Path.ToLower().Trim());
								if (hTKKCMCCellInfo7 != null)
								{
									valueDBT = FormatValueLanTruocStatic(cellMCTToKhaiDieuChinh, hTKKCMCCellInfo7.Value);
								}
							}
							else
							{
								valueDBT = FormatValueLanTruocStatic(cellMCTToKhaiDieuChinh, valueDBT);
							}
							object valueFC = null;
							string valueFC1 = "";
							if (sheetView != null)
							{
								// For control type "16" the raw cell Value is kept, so it stays
								// numeric. For every other type the trimmed display Text is used.
								valueFC = ((!(cellMCTToKhaiDieuChinh.Controltype == "16")) ? sheetView.Cells[cellMCTToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellMCTToKhaiDieuChinh.CellTemplate.ColIndex - 1].Text.Trim() : sheetView.Cells[cellMCTToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellMCTToKhaiDieuChinh.CellTemplate.ColIndex - 1].Value);
							}
							valueFC1 = FormatValueDieuChinhStatic(cellMCTToKhaiDieuChinh, valueFC);
							// No row is written when both values are empty, when they match as
							// text ignoring case and spaces, or when both pass IsNumeric and
							// convert to the same double. For example, "5" and "5.0" do not match
							// as text but both give 5.0, so the table is skipped.
							if ((string.IsNullOrEmpty(valueDBT) && string.IsNullOrEmpty(valueFC1)) || (valueDBT != null && valueDBT.ToLower().Trim() == valueFC1.ToLower().Trim()) || (valueDBT != null && valueFC1 != null && GeneralFunctions.IsNumeric(valueDBT) && GeneralFunctions.IsNumeric(valueFC1) && Convert.ToDouble(valueDBT) == Convert.ToDouble(valueFC1)))
							{
								continue;
							}
							// The first row written (nextRow 0) fills the template row itself.
							// Every later row first calls InsertTableRow at the same 1-based
							// offset. For example, with DataLocationTemplateRowStart 10 and
							// nextRow 2, that offset is 12, and cells are written at 0-based row
							// 11.
							if (nextRow > 0)
							{
								GeneralFunctions.InsertTableRow(svChiTieu, dataLocationTemplateRowStart + nextRow - 1, -1, dataLocationTemplateRowStart + nextRow - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[iCountKHBS], ToTableindex);
							}
							// This gets the 1-based target row together with the source sheet
							// index, sheet name, LoaiThue and columns BS, BT and BV.
							ThongTinThemChoKHBSMoi(svChiTieu, dataLocationTemplateRowStart + nextRow, iColBS, sheetIndex, iColBT, name, iColBV, LoaiThue);
							// The key values are joined with " - ", and then the prefix value is
							// removed. For example, A, B and prefix P give "A - B - P", which
							// becomes "A - B". Replace removes every occurrence of " - P", not
							// only the last one.
							string value3KLN = GeneralFunctions.ListToString(rowValueList, " - ");
							if (!string.IsNullOrEmpty(prefixPath) && hTKKCMCCellInfo3 != null && obj != null && !string.IsNullOrEmpty(obj.ToString()))
							{
								value3KLN = value3KLN.Replace(" - " + obj, "");
							}
							// Column H takes the key text, BY the control-type cell text, P the
							// Caption attribute and BX the MCT attribute.
							svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColH - 1].Value = value3KLN;
							svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBY - 1].Value = text4;
							svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColP - 1].Value = ElementCaption;
							svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBX - 1].Value = macongthuc;
							// The target V cell takes its cell type from the tracked cell on the
							// source sheet. After that, columns R, V, Z and AD are formatted for
							// the new row.
							GeneralFunctions.UpsertCellType(iCountKHBS, dataLocationTemplateRowStart + nextRow, iColV, sheetView, cellMCTToKhaiDieuChinh.CellTemplate.RowIndex, cellMCTToKhaiDieuChinh.CellTemplate.ColIndex);
							FormatCol4567(iCountKHBS, dataLocationTemplateRowStart + nextRow, iColV, svChiTieu, iColR, iColV, iColZ, iColAD);
							// Column R takes the earlier value. For control type "16" it is stored
							// as a double, and a non-numeric value is stored as 0.0.
							if (cellMCTToKhaiDieuChinh.Controltype == "16")
							{
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColR - 1].Value = (GeneralFunctions.IsNumeric(valueDBT) ? Convert.ToDouble(valueDBT) : 0.0);
							}
							else
							{
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColR - 1].Value = valueDBT;
							}
							// Column V takes the current value. For control type "16", a null or
							// non-numeric value becomes 0.
							if (cellMCTToKhaiDieuChinh.Controltype == "16")
							{
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColV - 1].Value = (((valueFC != null && GeneralFunctions.IsNumeric(valueFC.ToString())) ? valueFC : ((object)0)));
							}
							else
							{
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColV - 1].Value = valueFC;
							}
							XmlNode cellInfo_TieuMuc = null;
							// The sub-item code is looked up in the matched earlier table first.
							// Only when that gives nothing is the current sheet searched instead.
							string valueTM = FindTieuMucInTableHeader(tableByHeader, sheetIndex, tablePath, mCTPath, ref cellInfo_TieuMuc);
							if (string.IsNullOrEmpty(valueTM))
							{
								valueTM = FindTieuMucInSview(sheetView, tableInfo, ref cellInfo_TieuMuc);
							}
							svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBR - 1].Value = valueTM;
							svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColCE - 1].Value = nopThua;
							// This is a substring test against the comma-separated list, so it
							// passes for menu IDs such as "I7" or "C8". It reads the 104 and GCN
							// cells from the source sheet.
							if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
							{
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColAH - 1].Value = sheetView.Cells[hTKKCMCCellInfo5.CellTemplate.RowIndex - 1, hTKKCMCCellInfo5.CellTemplate.ColIndex - 1].Value;
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColCA - 1].Value = sheetView.Cells[hTKKCMCCellInfo6.CellTemplate.RowIndex - 1, hTKKCMCCellInfo6.CellTemplate.ColIndex - 1].Value;
							}
							// Column BW records the tracked cell's control type, BD the
							// LoaiChiTieu attribute, and BN the Manual attribute, which defaults
							// to "0". Column Z copies whatever column BM already holds on that
							// row, and BL is cleared before the prefix step.
							svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBW - 1].Value = cellMCTToKhaiDieuChinh.Controltype;
							svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBD - 1].Value = loaiChiTieu;
							svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBN - 1].Value = (string.IsNullOrEmpty(manual) ? "0" : manual);
							svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColZ - 1].Value = svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBM - 1].Value;
							svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBL - 1].Value = "";
							// The Prefix attribute takes precedence. Without it, the prefix cell's
							// value on the current sheet is used, or "" when there is no prefix
							// cell.
							string prefixTmp = (!string.IsNullOrEmpty(prefix) ? prefix : ((hTKKCMCCellInfo3 == null) ? "" : Convert.ToString(sheetView.Cells[hTKKCMCCellInfo3.CellTemplate.RowIndex - 1, hTKKCMCCellInfo3.CellTemplate.ColIndex - 1].Value)));
							if (!string.IsNullOrEmpty(prefixTmp))
							{
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBL - 1].Value = prefixTmp;
							}
							// For rows whose LoaiChiTieu is not "2", the prefix is added to the
							// front of the H key text with " - " as the separator, unless the text
							// already starts with it.
							if (!string.IsNullOrEmpty(prefixTmp) && loaiChiTieu != "2")
							{
								string value3KLN1 = svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColH - 1].Text.Trim();
								if (!value3KLN1.StartsWith(prefixTmp))
								{
									svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColH - 1].Value = GeneralFunctions.FormatKey2(prefixTmp, value3KLN1, " - ");
								}
							}
							UpdateCtForDoiTac(loaiChiTieu, dataLocationTemplateRowStart + nextRow);
							// Column BQ stores a key built from TablePath and MCTPath.
							svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBQ - 1].Value = Functions.FomartKey(tablePath, mCTPath);
							// A non-empty LoaiThue changes the V cell type and also calls
							// SetLoaiTienStatic on the source sheet with this mapping node. Both
							// calls are repeated for every row written.
							if (!string.IsNullOrEmpty(LoaiThue))
							{
								ChangeCellTypeHoachToan(dataLocationTemplateRowStart + nextRow, iColV);
								if (sheetView != null)
								{
									SetLoaiTienStatic(sheetView, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex], mapCt, "");
								}
							}
							GeneralFunctions.SetRowHeight(svChiTieu, dataLocationTemplateRowStart + nextRow);
							// The offset advances only after a row has been fully written, so
							// skipped tables do not use up a row.
							nextRow++;
						}
						catch (Exception exception)
						{
							// A failure inside one table is logged with the sheet name and MCT,
							// and the loop moves on to the next table.
							HTKKFile.Log(MethodBase.GetCurrentMethod().Name + "header lỗi ở sheet " + name + " MCT " + macongthuc, exception);
						}
					}
				}
				// The second pass covers tables that exist in the earlier data, so rows can be
				// written even when no current table produced one in the first pass.
				if (list != null && list.Count > 0)
				{
					foreach (HTKKCMCTableInfo item3 in list)
					{
						HTKKCMCTableInfo tableInfo2 = item3;
						try
						{
							if (tableInfo2 == null || tableInfo2.Header == null || tableInfo2.Header.StaticCells == null || tableInfo2.Header.StaticCells.Count == 0)
							{
								continue;
							}
							List<HTKKCMCCellInfo> list7 = new List<HTKKCMCCellInfo>();
							List<int> list8 = new List<int>();
							List<string> pathList = GeneralFunctions.SplitString(TCTPath, "###");
							foreach (string item2 in pathList)
							{
								HTKKCMCCellInfo hTKKCMCCellInfo8 = tableInfo2.Header.StaticCells.FirstOrDefault((HTKKCMCCellInfo _cell) => _cell.Path.ToLower() == item2.ToLower());
								int item4 = tableInfo2.Header.StaticCells.FindIndex((HTKKCMCCellInfo _cell) => _cell.Path.ToLower() == item2.ToLower());
								list7.Add(hTKKCMCCellInfo8);
								list8.Add(item4);
							}
							if (list7.Count == 0 || (list7.Count > 0 && list7[0] == null))
							{
								continue;
							}
							List<string> rowValueList = new List<string>();
							// Here the key values come from the stored Value of the earlier header
							// cells, not from the spread sheet.
							foreach (HTKKCMCCellInfo item5 in list7)
							{
								string item = item5.Value;
								rowValueList.Add(item);
							}
							// The table is skipped whenever GeneralFunctions.CheckInListEmpty
							// flags the list of key values.
							if (GeneralFunctions.CheckInListEmpty(rowValueList))
							{
								continue;
							}
							string text10 = GeneralFunctions.ListToString(rowValueList, " - ");
							int num33 = ((tableInfo2 == null) ? (-1) : tableInfo2.Header.StaticCells.FindIndex((HTKKCMCCellInfo _ps) => _ps.Path.ToLower().EndsWith("mctokhaikhbsincunglldo")));
							// In this pass the tracked cell is always the one whose path ends in
							// "mctokhaikhbsincunglldo". The checkbox plays no part here.
							HTKKCMCCellInfo hTKKCMCCellInfo9 = tableInfo2.Header.StaticCells.FirstOrDefault((HTKKCMCCellInfo _cell) => _cell.Path.ToLower().EndsWith("mctokhaikhbsincunglldo"));
							int num34 = tableInfo2.Header.StaticCells.FindIndex((HTKKCMCCellInfo _cell) => _cell.Path.ToLower().EndsWith("mctokhaikhbsincunglldo"));
							HTKKCMCCellInfo cellMCT_KHBS_LanTruoc = tableInfo2.Header.StaticCells.FirstOrDefault((HTKKCMCCellInfo _cell) => _cell.Path.ToLower().EndsWith("mctokhaikhbsincunglldo"));
							int num35 = tableInfo2.Header.StaticCells.FindIndex((HTKKCMCCellInfo _cell) => _cell.Path.ToLower().EndsWith("mctokhaikhbsincunglldo"));
							HTKKCMCCellInfo hTKKCMCCellInfo10 = tableInfo2.Header.StaticCells.FirstOrDefault((HTKKCMCCellInfo _cell) => _cell.Controltype.ToLower().Trim() == "113" || _cell.Controltype.ToLower().Trim() == "114" || _cell.Controltype.ToLower().Trim() == "1023" || _cell.Controltype.ToLower().Trim() == "101");
							int num36 = tableInfo2.Header.StaticCells.FindIndex((HTKKCMCCellInfo _cell) => _cell.Controltype.ToLower().Trim() == "113" || _cell.Controltype.ToLower().Trim() == "114" || _cell.Controltype.ToLower().Trim() == "1023" || _cell.Controltype.ToLower().Trim() == "101");
							HTKKCMCCellInfo hTKKCMCCellInfo11 = tableInfo2.Header.StaticCells.FirstOrDefault((HTKKCMCCellInfo _cell) => _cell.Controltype.ToLower().Trim() == "104");
							int num37 = tableInfo2.Header.StaticCells.FindIndex((HTKKCMCCellInfo _cell) => _cell.Controltype.ToLower().Trim() == "104");
							HTKKCMCCellInfo hTKKCMCCellInfo13 = tableInfo2.Header.StaticCells.FirstOrDefault((HTKKCMCCellInfo _cell) => _cell.Path.ToLower() == prefixPath.ToLower());
							int num38 = tableInfo2.Header.StaticCells.FindIndex((HTKKCMCCellInfo _cell) => _cell.Path.ToLower() == prefixPath.ToLower());
							// The earlier stored value of the tracked cell. It also decides which
							// duplicate check below is used, and it is written to column BY.
							string value9 = ((hTKKCMCCellInfo9 != null) ? hTKKCMCCellInfo9.Value : "");
							// Earlier tables without the tracked cell produce no row.
							if (cellMCT_KHBS_LanTruoc == null && tableInfo2.Header.StaticCells.Count > 0)
							{
								continue;
							}
							int iCountKHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
							FarPoint.Win.Spread.SheetView svChiTieu = winFpSpread.Sheets[iCountKHBS];
							HTKKCMCTableInfo hTKKCMCTableInfo = WinSettings.ToKhaiInfo.SheetInfos[iCountKHBS].Tables[ToTableindex];
							int dataLocationTemplateRowStart = hTKKCMCTableInfo.Location.DataLocationTemplateRowStart;
							ICellType type = svChiTieu.Cells[0, 0].CellType;
							TextCellType textCellType = new TextCellType();
							// Writing happens only when the row is not already in the target
							// table. With a stored value, column BY is searched for that value;
							// otherwise column H is searched for the joined key text, which does
							// not yet include the prefix. In both cases the Caption is matched in
							// column P.
							if (!string.IsNullOrEmpty(value9) && !checkExitsTrongsView(svChiTieu, hTKKCMCTableInfo, iColBY, value9, iColP, ElementCaption) || string.IsNullOrEmpty(value9) && !checkExitsTrongsView(svChiTieu, hTKKCMCTableInfo, iColH, text10, iColP, ElementCaption))
							{
								string valueDBT = "";
								if (cellMCT_KHBS_LanTruoc != null)
								{
									valueDBT = FormatValueLanTruocStatic(cellMCT_KHBS_LanTruoc, cellMCT_KHBS_LanTruoc.Value);
								}
								object valueFC = null;
								string valueFC1 = "";
								string text11 = "";
								// The stored prefix value is added to the key before the current
								// table is searched, and it is stripped again from the H text
								// further down.
								if (!string.IsNullOrEmpty(prefixPath) && hTKKCMCCellInfo13 != null)
								{
									text11 = hTKKCMCCellInfo13.Value;
									if (text11 != null)
									{
										if (!pathList.Contains(prefixPath))
										{
											pathList.Add(prefixPath);
										}
										rowValueList.Add(text11);
									}
								}
								// This finds the current table whose header key matches the
								// earlier one. Without a current sheet or a match, valueFC stays
								// null.
								HTKKCMCTableInfo hTKKCMCTableInfo2 = ((sheetView == null) ? null : DetectIndexTableHeaderBySview(sheetView, list2, pathList, rowValueList, tableInfo2.TablePath));
								if (hTKKCMCTableInfo2 != null)
								{
									// The current value is read from the cell of the matched
									// current table that shares the tracked cell's path.
									HTKKCMCCellInfo hTKKCMCCellInfo12 = ((hTKKCMCTableInfo2 != null) ? hTKKCMCTableInfo2.Header.StaticCells.FirstOrDefault((HTKKCMCCellInfo _cell) => _cell.Path.ToLower().Trim() == cellMCT_KHBS_LanTruoc.Path.ToLower().Trim()) : null);
									if (sheetView != null)
									{
										valueFC = ((!(cellMCT_KHBS_LanTruoc.Controltype == "16")) ? sheetView.Cells[hTKKCMCCellInfo12.CellTemplate.RowIndex - 1, hTKKCMCCellInfo12.CellTemplate.ColIndex - 1].Text.Trim() : sheetView.Cells[hTKKCMCCellInfo12.CellTemplate.RowIndex - 1, hTKKCMCCellInfo12.CellTemplate.ColIndex - 1].Value);
									}
								}
								// This is the same skip test as in the first pass, now comparing
								// the stored earlier value with the value found on the current
								// sheet.
								valueFC1 = FormatValueDieuChinhStatic(cellMCT_KHBS_LanTruoc, valueFC);
								if ((string.IsNullOrEmpty(valueDBT) && string.IsNullOrEmpty(valueFC1)) || (valueDBT != null && valueDBT.ToLower().Trim() == valueFC1.ToLower().Trim()) || (valueDBT != null && valueFC1 != null && GeneralFunctions.IsNumeric(valueDBT) && GeneralFunctions.IsNumeric(valueFC1) && Convert.ToDouble(valueDBT) == Convert.ToDouble(valueFC1)))
								{
									continue;
								}
								if (nextRow > 0)
								{
									GeneralFunctions.InsertTableRow(svChiTieu, dataLocationTemplateRowStart + nextRow - 1, -1, dataLocationTemplateRowStart + nextRow - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[iCountKHBS], ToTableindex);
								}
								ThongTinThemChoKHBSMoi(svChiTieu, dataLocationTemplateRowStart + nextRow, iColBS, sheetIndex, iColBT, name, iColBV, LoaiThue);
								string value3KLN = GeneralFunctions.ListToString(rowValueList, " - ");
								if (!string.IsNullOrEmpty(prefixPath) && hTKKCMCCellInfo13 != null && !string.IsNullOrEmpty(text11))
								{
									value3KLN = value3KLN.Replace(" - " + text11, "");
								}
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColH - 1].Value = value3KLN;
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBY - 1].Value = value9;
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColP - 1].Value = ElementCaption;
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBX - 1].Value = macongthuc;
								// When a matching current table exists, the cell type comes from
								// the source sheet. If UpsertCellType returns false, or there is
								// no match, the columns are formatted from the earlier cell's info
								// instead.
								if (sheetView != null && hTKKCMCTableInfo2 != null)
								{
									bool flag = GeneralFunctions.UpsertCellType(iCountKHBS, dataLocationTemplateRowStart + nextRow, iColV, sheetView, cellMCT_KHBS_LanTruoc.CellTemplate.RowIndex, cellMCT_KHBS_LanTruoc.CellTemplate.ColIndex);
									if (flag)
									{
										FormatCol4567(iCountKHBS, dataLocationTemplateRowStart + nextRow, iColV, svChiTieu, iColR, iColV, iColZ, iColAD);
									}
									else
									{
										GeneralFunctions.FormatCol4567KHBSBySinfoStatic(cellMCT_KHBS_LanTruoc, svChiTieu, dataLocationTemplateRowStart + nextRow, iColR, iColV, iColZ, iColAD);
									}
								}
								else
								{
									GeneralFunctions.FormatCol4567KHBSBySinfoStatic(cellMCT_KHBS_LanTruoc, svChiTieu, dataLocationTemplateRowStart + nextRow, iColR, iColV, iColZ, iColAD);
								}
								// Column R takes the earlier stored value, as a double for control
								// type "16", with 0.0 when it is not numeric.
								if (cellMCT_KHBS_LanTruoc.Controltype == "16")
								{
									svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColR - 1].Value = (GeneralFunctions.IsNumeric(valueDBT) ? Convert.ToDouble(valueDBT) : 0.0);
								}
								else
								{
									svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColR - 1].Value = valueDBT;
								}
								// Unlike the first pass, the adjusted-value column is always
								// written as 0 (control type "16") or an empty string here. valueFC
								// is used only in the skip test above and never reaches the sheet.
								if (cellMCT_KHBS_LanTruoc.Controltype == "16")
								{
									svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColV - 1].Value = ((object)0);
								}
								else
								{
									svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColV - 1].Value = "";
								}
								XmlNode cellInfo_TieuMuc = null;
								// The sub-item code is looked up only in the earlier table, with
								// no fallback to the current sheet.
								string valueTM = FindTieuMucInTableHeader(tableInfo2, sheetIndex, tablePath, mCTPath, ref cellInfo_TieuMuc);
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBR - 1].Value = valueTM;
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColCE - 1].Value = nopThua;
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBW - 1].Value = cellMCT_KHBS_LanTruoc.Controltype;
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBD - 1].Value = loaiChiTieu;
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBN - 1].Value = (string.IsNullOrEmpty(manual) ? "0" : manual);
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColZ - 1].Value = svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBM - 1].Value;
								// Column BL stays empty in this pass, and the H text is never
								// given a prefix.
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBL - 1].Value = "";
								UpdateCtForDoiTac(loaiChiTieu, dataLocationTemplateRowStart + nextRow);
								svChiTieu.Cells[dataLocationTemplateRowStart + nextRow - 1, iColBQ - 1].Value = Functions.FomartKey(tablePath, mCTPath);
								if (!string.IsNullOrEmpty(LoaiThue))
								{
									ChangeCellTypeHoachToan(dataLocationTemplateRowStart + nextRow, iColV);
									if (sheetView != null)
									{
										SetLoaiTienStatic(sheetView, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex], mapCt, "");
									}
								}
								GeneralFunctions.SetRowHeight(svChiTieu, dataLocationTemplateRowStart + nextRow);
								nextRow++;
							}
						}
						catch (Exception exception2)
						{
							HTKKFile.Log(MethodBase.GetCurrentMethod().Name + "header lỗi ở sheet " + name + " MCT " + macongthuc, exception2);
						}
					}
				}
			}
			catch (Exception exception3)
			{
				// A failure outside the per-table blocks is logged here. Rows already written stay
				// in place, and nextRow is still returned.
				HTKKFile.Log(MethodBase.GetCurrentMethod().Name + "header lỗi ở sheet " + name + " MCT " + macongthuc, exception3);
			}
			// This equals the input value plus the number of rows written by both passes.
			return nextRow;
		}
	}
}

/*
 * Handles keyboard input on the form's spreadsheet grid, using the sheet metadata in
 * WinSettings.ToKhaiInfo. That metadata stores 1-based row and column positions, while the grid
 * uses 0-based indices, hence the frequent +1 and -1. The KeyPress handler turns Enter into Tab.
 * For other keys it finds the cell definition under the cursor, checking sheet static cells, then
 * table header, footer and data-row cells, and hands certain control types to CompareKeycode
 * before forwarding to WinDoWorkEvent.KeyPress. ProcessCmdKey intercepts function keys: F2 clears
 * linked cells, F1 opens help, F3 forwards, F5 and F6 add and remove table rows, and F7 and F8 add
 * and remove whole tables. Every row or table edit follows the same order: change the grid and
 * metadata, reindex, recompute formulas, forward the key, then restore any saved header.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace HTKK
{
	public partial class frmWinToKhai : System.Windows.Forms.Form
	{
		/// <summary>
		/// Enter (char 13) is consumed and replaced by a Tab keystroke unless the sender's runtime
		/// type name is FarPoint.Win.FpCombo. Every other key, and Enter from such a combo, goes
		/// through the cell lookup and ends in WinDoWorkEvent.KeyPress.
		/// </summary>
		private void winFpSpread_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == 13 && sender.GetType().ToString() != "FarPoint.Win.FpCombo")
			{
				e.Handled = true;
				SendKeys.Send("{TAB}");
			}
			else
			{
				// These 0-based positions are captured before any work so the final forward
				// receives the cell the key was typed in.
				int idSheet = winFpSpread.ActiveSheetIndex;
				int idRow = winFpSpread.ActiveSheet.ActiveRowIndex;
				int idCol = winFpSpread.ActiveSheet.ActiveColumnIndex;


				// Sheet-level static cells are searched first; a null result means the active cell
				// is not one of them, and the table search follows.
				TAX.HTKK.Utilities.Entity.HTKKCMCCellInfo objItem = WinFnProcess.GetStaticCell(idRow, idCol, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);

				if (objItem != null)
				{
					// The same four control type codes are tested at every lookup level, and a
					// match passes the event to CompareKeycode with mode 1.
					if (objItem.Controltype == "14" || objItem.Controltype == "19" || objItem.Controltype == "104" || objItem.Controltype == "109")
					{
						TAX.HTKK.Business.GeneralFunctions.CompareKeycode(e, 1);
					}
				}
				else
				{
					// GetTableIndex takes the 1-based position; a negative result means the cell
					// lies in no table, so only the final forward runs.
					int iTable = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableIndex(winFpSpread.ActiveSheet.ActiveRow.Index + 1, winFpSpread.ActiveSheet.ActiveColumn.Index + 1);

					if (iTable >= 0)
					{
						TAX.HTKK.Utilities.Entity.HTKKCMCTableInfo tableInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[iTable];
						// Header cells are checked before footer cells, and the footer is searched
						// only when no header cell matched.
						objItem = WinFnProcess.GetStaticCell(idRow, idCol, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[iTable].Header.StaticCells);

						if (objItem != null)
						{
							if (objItem.Controltype == "14" || objItem.Controltype == "19" || objItem.Controltype == "104" || objItem.Controltype == "109")
							{
								TAX.HTKK.Business.GeneralFunctions.CompareKeycode(e, 1);
							}
						}
						else
						{
							objItem = WinFnProcess.GetStaticCell(idRow, idCol, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[iTable].Footer.StaticCells);

							if (objItem != null)
							{
								if (objItem.Controltype == "14" || objItem.Controltype == "19" || objItem.Controltype == "104" || objItem.Controltype == "109")
								{
									TAX.HTKK.Business.GeneralFunctions.CompareKeycode(e, 1);
								}
							}
							// This range check runs whether or not a footer cell matched. It
							// accepts 1-based rows from the data start through start plus the row
							// count; for example, a start of 10 with 3 row values accepts rows 10
							// to 13.
							if (idRow + 1 >= tableInfo.Location.DataLocationTemplateRowStart && (idRow + 1) <= (tableInfo.Location.DataLocationTemplateRowStart + tableInfo.RowsValues.Count))
							{
								// The loop has no break, so every data-cell definition whose
								// 1-based template column equals the active column is applied.
								for (int j = 0; j < tableInfo.RowsInfo.Cells.Count; j++)
								{
									if (tableInfo.RowsInfo.Cells[j].CellTemplate.ColIndex == idCol + 1)
									{
										if (tableInfo.RowsInfo.Cells[j].Controltype == "14" || tableInfo.RowsInfo.Cells[j].Controltype == "19" || tableInfo.RowsInfo.Cells[j].Controltype == "104" || tableInfo.RowsInfo.Cells[j].Controltype == "109")
										{
											TAX.HTKK.Business.GeneralFunctions.CompareKeycode(e, 1);
										}
										// Splitting the list on '~' gives the control type codes
										// that get combo handling; on Enter such a cell calls
										// autoCombobox with the 1-based active position and the
										// sheet info.
										string listOptionControlType = "106~";
										string[] arrayOptionControlType = listOptionControlType.Split('~');
										if (System.Linq.Enumerable.Contains<string>(arrayOptionControlType, tableInfo.RowsInfo.Cells[j].Controltype) && e.KeyChar == 13)
											autoCombobox(winFpSpread.ActiveSheet, winFpSpread.ActiveSheet.ActiveRowIndex + 1, winFpSpread.ActiveSheet.ActiveColumnIndex + 1, tableInfo.RowsInfo.Cells[j].Controltype, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex]);
									}
								}
							}
						}
					}
				}
				// The forward passes the 0-based position and Keys.None, unlike the calls from
				// ProcessCmdKey, which pass 1-based positions, a null event and the pressed key.
				WinDoWorkEvent.KeyPress(winFpSpread, idSheet, idRow, idCol, e, Keys.None);
			}
		}


		/// <summary>
		/// Returning true marks the key as handled by this form; returning false lets normal key
		/// processing continue. Every key is first stored in GeneralFunctions.KEY_PRESS before any
		/// branch runs.
		/// </summary>
		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
		{
			try
			{
				TAX.HTKK.Business.GeneralFunctions.KEY_PRESS = keyData;

				if (keyData == Keys.F2)
				{
					#region "Xóa giá trị chọn"

					// The F2 work has its own try block, so a failure here is logged and the rest
					// of the method still runs for the same key.
					try
					{
						int idSheet = winFpSpread.ActiveSheetIndex;
						int idRow = winFpSpread.ActiveSheet.ActiveRowIndex;
						int idCol = winFpSpread.ActiveSheet.ActiveColumnIndex;
						bool TableData = false;

						FarPoint.Win.Spread.CellType.ComboBoxCellType comboBox = new FarPoint.Win.Spread.CellType.ComboBoxCellType();

						FarPoint.Win.Spread.CellType.ICellType cellcombo = (FarPoint.Win.Spread.CellType.ICellType)winFpSpread.Sheets[idSheet].Cells[idRow, idCol].CellType;

						if (cellcombo != null)
						{
							// Only cells whose cell type's string form contains ComboBoxCellType
							// are cleared; F2 does nothing on other cells.
							if (cellcombo.ToString() == "ComboBoxCellType" || cellcombo.ToString().Contains("ComboBoxCellType"))
							{
								TAX.HTKK.Utilities.Entity.HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex];

								// The static cell defined at the 1-based active position clears
								// the grid cell named by its CellSelectedValue, converted back to
								// 0-based. It stops at the first definition that has such a value.
								for (int j = 0; j < sInfo.StaticCells.Count; j++)
								{
									if (sInfo.StaticCells[j].CellTemplate.RowIndex == winFpSpread.ActiveSheet.ActiveRow.Index + 1 & sInfo.StaticCells[j].CellTemplate.ColIndex == winFpSpread.ActiveSheet.ActiveColumn.Index + 1)
									{
										if (sInfo.StaticCells[j].CellSelectedValue != null)
										{
											winFpSpread.ActiveSheet.Cells[sInfo.StaticCells[j].CellSelectedValue.RowIndex - 1, sInfo.StaticCells[j].CellSelectedValue.ColIndex - 1].Text = "";
											break;
										}
									}
								}

								// Each table is then searched in turn. In the header and footer,
								// the first matching cell clears its linked selected-value cell.
								for (int i = 0; i < sInfo.Tables.Count; i++)
								{
									TAX.HTKK.Utilities.Entity.HTKKCMCTableInfo tInfo = sInfo.Tables[i];
									TAX.HTKK.Utilities.Entity.HTKKCMCDataLocation tLocation = tInfo.Location;
									TAX.HTKK.Utilities.Entity.HTKKCMCRowInfo rInfo = tInfo.RowsInfo;
									int counter = tLocation.DataLocationTemplateRowStart;
									System.Collections.Generic.List<TAX.HTKK.Utilities.Entity.HTKKCMCRowValue> rValues = tInfo.RowsValues;

									if (tInfo.Header.StaticCells.Count > 0)
									{
										for (int j = 0; j < tInfo.Header.StaticCells.Count; j++)
										{
											TAX.HTKK.Utilities.Entity.HTKKCMCCellInfo objItem = tInfo.Header.StaticCells[j];
											if (objItem.CellTemplate.RowIndex == winFpSpread.ActiveSheet.ActiveRow.Index + 1 & objItem.CellTemplate.ColIndex == winFpSpread.ActiveSheet.ActiveColumn.Index + 1)
											{
												winFpSpread.ActiveSheet.Cells[objItem.CellSelectedValue.RowIndex - 1, objItem.CellSelectedValue.ColIndex - 1].Text = "";
												break;
											}
										}
									}

									if (tInfo.Footer.StaticCells.Count > 0)
									{
										for (int j = 0; j < tInfo.Footer.StaticCells.Count; j++)
										{
											TAX.HTKK.Utilities.Entity.HTKKCMCCellInfo objItem = tInfo.Footer.StaticCells[j];

											if (objItem.CellTemplate.RowIndex == winFpSpread.ActiveSheet.ActiveRow.Index + 1 & objItem.CellTemplate.ColIndex == winFpSpread.ActiveSheet.ActiveColumn.Index + 1)
											{
												winFpSpread.ActiveSheet.Cells[objItem.CellSelectedValue.RowIndex - 1, objItem.CellSelectedValue.ColIndex - 1].Text = "";
												break;
											}
										}
									}

									// Data row j of a table sits at 1-based row counter + j. The
									// linked column is stored as letters in
									// indexColumnSelectedValue and is converted with
									// ColumnLettersToIndex, minus 1 for the grid.
									for (int j = 0; j < rValues.Count; j++)
									{
										for (int k = 0; k < rInfo.Cells.Count; k++)
										{
											if ((counter + j) == (winFpSpread.ActiveSheet.ActiveRow.Index + 1) & rInfo.Cells[k].CellTemplate.ColIndex == winFpSpread.ActiveSheet.ActiveColumn.Index + 1)
											{
												winFpSpread.ActiveSheet.Cells[counter + j - 1, TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex(rInfo.Cells[k].indexColumnSelectedValue) - 1].Text = "";
												TableData = true;
												break;
											}
										}
										if(TableData == true)
											break;
									}
								}
								// The cached previous selections are replaced with an empty
								// dictionary whenever a combo cell was processed, whether or not
								// any linked cell was found.
								selectValueOld = new System.Collections.Generic.Dictionary<string, string>();
							}
						}
					}
					catch (System.Exception ex)
					{
						TAX.HTKK.Utilities.Core.HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
					}

					#endregion
				}

				// This sheet info is used by every branch below, not only by F1.
				TAX.HTKK.Utilities.Entity.HTKKCMCSheetInfo sInfoF1 = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex];

				#region "Trợ giúp"

				// F1 checks sheet static cells, then each table's header cells and data rows, but
				// not footers. It opens the help topic of the first match and returns true; with
				// no match it falls through. The help file path is resolved by Path.GetFullPath
				// against the current working directory.
				if (keyData == Keys.F1)
				{
					for (int j = 0; j < sInfoF1.StaticCells.Count; j++)
					{
						if (sInfoF1.StaticCells[j].CellTemplate.RowIndex == winFpSpread.ActiveSheet.ActiveRow.Index + 1 & sInfoF1.StaticCells[j].CellTemplate.ColIndex == winFpSpread.ActiveSheet.ActiveColumn.Index + 1)
						{
							string pathHtml = System.IO.Path.GetFullPath("HTKK.chm");
							TAX.HTKK.Business.HelpUtil.HelpPath = pathHtml;
							TAX.HTKK.Business.HelpUtil.HtmFolder = "HTKK";
							TAX.HTKK.Business.HelpUtil.Show(this, sInfoF1.StaticCells[j].HelpContextID);
							return true;
						}
					}

					for (int i = 0; i < sInfoF1.Tables.Count; i++)
					{
						TAX.HTKK.Utilities.Entity.HTKKCMCTableInfo tInfo = sInfoF1.Tables[i];
						TAX.HTKK.Utilities.Entity.HTKKCMCDataLocation tLocation = tInfo.Location;
						TAX.HTKK.Utilities.Entity.HTKKCMCRowInfo rInfo = tInfo.RowsInfo;
						int counter = tLocation.DataLocationTemplateRowStart;
						System.Collections.Generic.List<TAX.HTKK.Utilities.Entity.HTKKCMCRowValue> rValues = tInfo.RowsValues;

						if (tInfo.Header.StaticCells.Count > 0)
						{
							for (int j = 0; j < tInfo.Header.StaticCells.Count; j++)
							{
								TAX.HTKK.Utilities.Entity.HTKKCMCCellInfo objItem = tInfo.Header.StaticCells[j];

								if (objItem.CellTemplate.RowIndex == winFpSpread.ActiveSheet.ActiveRow.Index + 1 & objItem.CellTemplate.ColIndex == winFpSpread.ActiveSheet.ActiveColumn.Index + 1)
								{
									string pathHtml = System.IO.Path.GetFullPath("HTKK.chm");
									TAX.HTKK.Business.HelpUtil.HelpPath = pathHtml;
									TAX.HTKK.Business.HelpUtil.HtmFolder = "HTKK";
									TAX.HTKK.Business.HelpUtil.Show(this, objItem.HelpContextID);
									return true;
								}
							}
						}

						for (int j = 0; j < rValues.Count; j++)
						{
							for (int k = 0; k < rInfo.Cells.Count; k++)
							{
								if ((counter + j) == (winFpSpread.ActiveSheet.ActiveRow.Index + 1) & rInfo.Cells[k].CellTemplate.ColIndex == winFpSpread.ActiveSheet.ActiveColumn.Index + 1)
								{
									string pathHtml = System.IO.Path.GetFullPath("HTKK.chm");
									TAX.HTKK.Business.HelpUtil.HelpPath = pathHtml;
									TAX.HTKK.Business.HelpUtil.HtmFolder = "HTKK";
									TAX.HTKK.Business.HelpUtil.Show(this, rInfo.Cells[k].HelpContextID);
									return true;
								}
							}
						}
					}
				}

				#endregion

				#region "Nhập sổ điện tử"

				// For menu B8 only, F3 is forwarded with the 1-based active position and consumed.
				if (WinSettings.MenuID.Equals("B8"))
				{
					#region "Nhập sổ điện tử (Excel)"

					if (keyData == Keys.F3)
					{
						WinDoWorkEvent.KeyPress(winFpSpread, winFpSpread.ActiveSheetIndex, winFpSpread.ActiveSheet.ActiveRow.Index + 1, winFpSpread.ActiveSheet.ActiveColumn.Index + 1, null, keyData);
						return true;
					}

					#endregion
				}

				#endregion

				// Every remaining key needs the active cell to be inside a table; otherwise false
				// lets default processing continue.
				int iCurTable = sInfoF1.GetTableIndex(winFpSpread.ActiveSheet.ActiveRow.Index + 1, winFpSpread.ActiveSheet.ActiveColumn.Index + 1);

				if (iCurTable < 0)
					return false;

				#region " Thêm dòng "

				// F5 works only while pnF5 is visible. The checks below refuse certain menu, sheet
				// and table combinations by returning false before anything changes.
				if (keyData == Keys.F5 && pnF5.Visible)
				{
					if (WinSettings.MenuID.Equals("G1") || WinSettings.MenuID.Equals("G4") || WinSettings.MenuID.Equals("N5") ||
						WinSettings.MenuID.Equals("H5") || WinSettings.MenuID.Equals("O7") || WinSettings.MenuID.Equals("P5"))
					{
						if (iCurTable == 1 || iCurTable == 2)
						{
							return false;
						}
					}

					if (WinSettings.MenuID.Equals("L9"))
					{
						return false;
					}

					if (WinSettings.MenuID.Equals("99"))
					{
						if (iCurTable == 0 && winFpSpread.ActiveSheetIndex == 0)
						{
							return false;
						}
					}

					// For menu D4, table 0 on sheet 0 may hold at most two rows; a third insert
					// shows message 0585 and consumes the key.
					if (WinSettings.MenuID.Equals("D4"))
					{
						if (iCurTable == 0 && winFpSpread.ActiveSheetIndex == 0)
						{
							if (sInfoF1.Tables[iCurTable].RowsValues.Count >= 2)
							{
								TAX.HTKK.Utilities.Control.frmMessage frm1 = new TAX.HTKK.Utilities.Control.frmMessage("0585", "3", "1", "Thông báo");
								frm1.ShowDialog();
								return true;
							}
						}
					}

					// When the menu ID occurs in this list string, the cursor first moves to
					// column 0 of the same row.
					if ("01~03~94~96~97~90~".Contains(WinSettings.MenuID)) winFpSpread.ActiveSheet.SetActiveCell(winFpSpread.ActiveSheet.ActiveRow.Index, 0);

					int iRowSetDefault = 0;

					// isDataChanged is always set. isDataChangedCallTHKhbs is set unless the
					// active sheet is the second- or third-last; with 5 sheets, edits on sheets 2
					// and 3 leave it unchanged.
					isDataChanged = true;
					if (winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 2 && winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 3) isDataChangedCallTHKhbs = true;


					// A table whose single row is still hidden (RowDisplay "0") is not given a new
					// row. Its template row is shown, marked "1" and filled with each cell's
					// default value.
					if (sInfoF1.Tables[iCurTable].RowsValues.Count == 1 && sInfoF1.Tables[iCurTable].RowsValues[0].RowDisplay == "0")
					{
						winFpSpread.ActiveSheet.Rows[sInfoF1.Tables[iCurTable].Location.DataLocationTemplateRowStart - 1].Visible = true;
						sInfoF1.Tables[iCurTable].RowsValues[0].RowDisplay = "1";
						for (int k = 0; k < sInfoF1.Tables[iCurTable].RowsInfo.Cells.Count; k++)
						{
							WinSpreadProcess.fpSpBindDataCell(winFpSpread.ActiveSheet, sInfoF1.Tables[iCurTable].Location.DataLocationTemplateRowStart, sInfoF1.Tables[iCurTable].RowsInfo.Cells[k].CellTemplate.ColIndex, sInfoF1.Tables[iCurTable].RowsInfo.Cells[k].Controltype, sInfoF1.Tables[iCurTable].RowsInfo.Cells[k].DefaultValue);
							iRowSetDefault = sInfoF1.Tables[iCurTable].Location.DataLocationTemplateRowStart;
						}
					}
					else
					{
						// Otherwise the new row is inserted after a 1-based anchor row, clamped to
						// the last data row when the cursor is above the data or more than one row
						// past it. With a start of 10 and 3 rows, an anchor of 5 or 15 becomes 12,
						// while 13 is kept.
						int idRow = winFpSpread.ActiveSheet.ActiveCell.Row.Index + 1;

						if (idRow < sInfoF1.Tables[iCurTable].Location.DataLocationTemplateRowStart)
							idRow = sInfoF1.Tables[iCurTable].Location.DataLocationTemplateRowStart + sInfoF1.Tables[iCurTable].RowsValues.Count - 1;
						else if (idRow > sInfoF1.Tables[iCurTable].Location.DataLocationTemplateRowStart + sInfoF1.Tables[iCurTable].RowsValues.Count)
							idRow = sInfoF1.Tables[iCurTable].Location.DataLocationTemplateRowStart + sInfoF1.Tables[iCurTable].RowsValues.Count - 1;

						WinSpreadProcess.InsertTableRow(winFpSpread.ActiveSheet, idRow, -1, idRow, -1, -1, sInfoF1, iCurTable);
						iRowSetDefault = idRow + 1;
					}

					// Reindexing must run before UpdateFormula so formulas see the new row layout.
					// This branch returns false, unlike the other edit branches.
					WinSpreadProcess.fpSpReindexingTableTemplate(winFpSpread.ActiveSheet, sInfoF1.Tables[iCurTable]);
					WinDoWorkEvent.UpdateFormula(winFpSpread, winFpSpread.ActiveSheetIndex);

					WinDoWorkEvent.KeyPress(winFpSpread, winFpSpread.ActiveSheetIndex, winFpSpread.ActiveSheet.ActiveRow.Index + 1, winFpSpread.ActiveSheet.ActiveColumn.Index + 1, null, keyData);

					// Only the sheet with this name gets extra defaults on the row just shown or
					// inserted.
					if (winFpSpread.ActiveSheet.SheetName == "01-1/KHBS")
					{
						SetDefaultManualRow_01_1_KHBS(winFpSpread.ActiveSheet, iCurTable, iRowSetDefault);
					}

					return false;
				}

				#endregion

				// Holds header contents saved before an F6 or F8 deletion and written back by
				// revertHeaderIfDeleteF6 afterwards.
				System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>> ContentsHeader = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>>();

				#region " Xoá dòng "

				// F6 sets the same change flags as F5 and saves the header for the 1-based active
				// row before any change.
				if (keyData == Keys.F6 && pnF5.Visible)
				{
					isDataChanged = true;
					if (winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 2 && winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 3) isDataChangedCallTHKhbs = true;

					int idRowActive = winFpSpread.ActiveSheet.ActiveRow.Index;
					int idColActive = winFpSpread.ActiveSheet.ActiveColumn.Index;
					int currentActiveRow = winFpSpread.ActiveSheet.ActiveRow.Index;
					ContentsHeader = saveHeaderIfDeleteF6F8(winFpSpread, WinSettings.ToKhaiInfo, winFpSpread.ActiveSheetIndex, idRowActive + 1);

					// When more than one row exists and the cursor is on the last data row, focus
					// moves up one row after deletion. With a start of 10 and 3 rows, the last row
					// is 0-based 11 and focus goes to 10.
					if (sInfoF1.Tables[iCurTable].RowsValues.Count > 1)
					{
						if (winFpSpread.ActiveSheet.ActiveRow.Index == (((sInfoF1.Tables[iCurTable].Location.DataLocationTemplateRowStart - 1) + sInfoF1.Tables[iCurTable].RowsValues.Count) - 1))
						{
							idRowActive = (winFpSpread.ActiveSheet.ActiveRow.Index) - 1;
						}
						else
						{
							idRowActive = (winFpSpread.ActiveSheet.ActiveRow.Index);
						}
					}

					// For menu G2, a row whose column AC on sheet 0 reads exactly "0" cannot be
					// deleted; message 0527 is shown and the key is consumed.
					if (WinSettings.MenuID == "G2")
					{
						string valueAmount = "";
						int indexColumnAmount = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("AC");
						valueAmount = winFpSpread.Sheets[0].Cells[winFpSpread.ActiveSheet.ActiveRow.Index, indexColumnAmount - 1].Text;

						if (valueAmount.Equals("0"))
						{
							TAX.HTKK.Utilities.Control.frmMessage frm = new TAX.HTKK.Utilities.Control.frmMessage("0527", "3", "1", "Thông báo");
							frm.ShowDialog();
							return true;
						}
					}


					// On a table's first template row whose first cell default is NA, deletion
					// only resets cells from index 1 onward to their defaults. It then returns at
					// once, skipping reindexing and the header restore.
					if ((winFpSpread.ActiveSheet.ActiveRow.Index + 1 == (sInfoF1.Tables[iCurTable].Location.TableTemplateRowStart))
							&& sInfoF1.Tables[iCurTable].RowsInfo.Cells[0].DefaultValue.Equals("NA"))
					{
						for (int j = 1; j < sInfoF1.Tables[iCurTable].RowsInfo.Cells.Count; j++)
						{
							WinSpreadProcess.fpSpBindDataCell(winFpSpread.ActiveSheet, winFpSpread.ActiveSheet.ActiveRow.Index + 1, sInfoF1.Tables[iCurTable].RowsInfo.Cells[j].CellTemplate.ColIndex, sInfoF1.Tables[iCurTable].RowsInfo.Cells[j].Controltype, sInfoF1.Tables[iCurTable].RowsInfo.Cells[j].DefaultValue);
						}

						return true;
					}

					// The last remaining row is never removed; its cells are reset to defaults
					// instead. getCellFormat kinds 2 and 3 give '~'-delimited column letters.
					// Columns in the kind-2 list lose their background, and other columns lose
					// validation unless the kind-3 list names them. All of this is skipped when
					// the kind-2 list is null.
					if (sInfoF1.Tables[iCurTable].RowsValues.Count == 1)
					{
						string listRemoveBackGround = TAX.HTKK.Utilities.Core.HTKKFile.getCellFormat(WinSettings.MenuID, winFpSpread.ActiveSheetIndex, iCurTable, 2);
						string listRemoveValidate = TAX.HTKK.Utilities.Core.HTKKFile.getCellFormat(WinSettings.MenuID, winFpSpread.ActiveSheetIndex, iCurTable, 3);
						for (int j = 0; j < sInfoF1.Tables[iCurTable].RowsInfo.Cells.Count; j++)
						{
							WinSpreadProcess.fpSpBindDataCell(winFpSpread.ActiveSheet, winFpSpread.ActiveSheet.ActiveRow.Index + 1, sInfoF1.Tables[iCurTable].RowsInfo.Cells[j].CellTemplate.ColIndex, sInfoF1.Tables[iCurTable].RowsInfo.Cells[j].Controltype, sInfoF1.Tables[iCurTable].RowsInfo.Cells[j].DefaultValue);
							if (listRemoveBackGround != null)
							{
								//Hàng BACK và STT nếu bị xóa thì xóa nền, ko removeValidate
								if (listRemoveBackGround.IndexOf("~" + TAX.HTKK.Utilities.Core.HTKKFile.ColumnIndexToLetters(sInfoF1.Tables[iCurTable].RowsInfo.Cells[j].CellTemplate.ColIndex) + "~") > -1)
								{
									TAX.HTKK.Utilities.Core.HTKKFile.RemoveValidateBackGround(winFpSpread.ActiveSheet, winFpSpread.ActiveSheet.ActiveRow.Index, sInfoF1.Tables[iCurTable].RowsInfo.Cells[j].CellTemplate.ColIndex - 1);
								}
								else
								//Dùng format ở đặc tả RemoveValidate
								{
									string localColLetter = TAX.HTKK.Utilities.Core.HTKKFile.ColumnIndexToLetters(sInfoF1.Tables[iCurTable].RowsInfo.Cells[j].CellTemplate.ColIndex);
									if (TAX.HTKK.Utilities.Core.HTKKFormater.isNullString(listRemoveValidate) || listRemoveValidate.IndexOf("~" + TAX.HTKK.Utilities.Core.HTKKFile.ColumnIndexToLetters(sInfoF1.Tables[iCurTable].RowsInfo.Cells[j].CellTemplate.ColIndex) + "~") == -1)
										TAX.HTKK.Utilities.Core.HTKKFile.RemoveValidate(winFpSpread.ActiveSheet, winFpSpread.ActiveSheet.ActiveRow.Index, sInfoF1.Tables[iCurTable].RowsInfo.Cells[j].CellTemplate.ColIndex - 1, false);
								}
							}
						}
					}

					if (sInfoF1.Tables[iCurTable].RowsValues.Count > 1)
					{
						// Before removal, the active cell takes the value of the same column in
						// the next row, read with the 1-based row index + 2.
						winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveRow.Index, winFpSpread.ActiveSheet.ActiveColumn.Index].Value = TAX.HTKK.Business.GeneralFunctions.GetValue(winFpSpread.ActiveSheet, winFpSpread.ActiveSheet.ActiveRow.Index + 2, winFpSpread.ActiveSheet.ActiveColumn.Index + 1);
						// The metadata index is the 1-based active row minus the data start. With
						// a start of 10 and 0-based row 11, entry 2 is removed.
						sInfoF1.Tables[iCurTable].RowsValues.RemoveAt(winFpSpread.ActiveSheet.ActiveRow.Index + 1 - sInfoF1.Tables[iCurTable].Location.DataLocationTemplateRowStart);

						WinSpreadProcess.RemoveDataRows(winFpSpread.ActiveSheet, currentActiveRow, 1, sInfoF1);

						winFpSpread.ActiveSheet.SetActiveCell(idRowActive, idColActive);
					}

					// Both delete paths above end here: reindex, recompute formulas, forward the
					// key, then restore the saved header and drop it.
					WinSpreadProcess.fpSpReindexingTableTemplate(winFpSpread.ActiveSheet, sInfoF1.Tables[iCurTable]);
					WinDoWorkEvent.UpdateFormula(winFpSpread, winFpSpread.ActiveSheetIndex);

					WinDoWorkEvent.KeyPress(winFpSpread, winFpSpread.ActiveSheetIndex, winFpSpread.ActiveSheet.ActiveRow.Index + 1, winFpSpread.ActiveSheet.ActiveColumn.Index + 1, null, keyData);

					revertHeaderIfDeleteF6(winFpSpread, WinSettings.ToKhaiInfo, winFpSpread.ActiveSheetIndex, ContentsHeader);
					ContentsHeader.Clear();

					return true;
				}

				#endregion

				#region "Thêm bảng"

				// F7 needs pnF7 visible, and only tables with header or footer static cells can be
				// duplicated. Other tables consume the key without changing anything.
				if (keyData == Keys.F7 && pnF7.Visible)
				{
					bool isAdd = false;

					if (sInfoF1.Tables[iCurTable].Header != null)
						if (sInfoF1.Tables[iCurTable].Header.StaticCells.Count > 0)
							isAdd = true;

					if (sInfoF1.Tables[iCurTable].Footer != null)
						if (sInfoF1.Tables[iCurTable].Footer.StaticCells.Count > 0)
							isAdd = true;

					if (!isAdd)
						return true;

					isDataChanged = true;
					if(winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 2 && winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 3) isDataChangedCallTHKhbs = true;

					if("01~03~94~96~97~90~".Contains(WinSettings.MenuID)) winFpSpread.ActiveSheet.SetActiveCell(winFpSpread.ActiveSheet.ActiveRow.Index, 0);

					
					// Menu G9 uses InsertTableNew and skips the formula update that other menus
					// run after InsertTable.
					if (WinSettings.MenuID != "G9")
					{
						WinSpreadProcess.InsertTable(winFpSpread.ActiveSheet, iCurTable, sInfoF1);
						WinSpreadProcess.fpSpReindexingSheetTemplate(winFpSpread.ActiveSheet, sInfoF1);
						WinDoWorkEvent.UpdateFormula(winFpSpread, winFpSpread.ActiveSheetIndex);
					}
					else
					{
						WinSpreadProcess.InsertTableNew(winFpSpread.ActiveSheet, iCurTable, sInfoF1);
						WinSpreadProcess.fpSpReindexingSheetTemplate(winFpSpread.ActiveSheet, sInfoF1);
					}

					WinDoWorkEvent.KeyPress(winFpSpread, winFpSpread.ActiveSheetIndex, winFpSpread.ActiveSheet.ActiveRow.Index + 1, winFpSpread.ActiveSheet.ActiveColumn.Index + 1, null, keyData);
					return true;
				}

				#endregion

				#region "Xóa bảng"

				// F8 has the same eligibility rule as F7. The header is saved at the table's data
				// start row before any removal.
				if (keyData == Keys.F8 && pnF7.Visible)
				{
					bool isAdd = false;

					if (sInfoF1.Tables[iCurTable].Header != null)
						if (sInfoF1.Tables[iCurTable].Header.StaticCells.Count > 0)
							isAdd = true;

					if (sInfoF1.Tables[iCurTable].Footer != null)
						if (sInfoF1.Tables[iCurTable].Footer.StaticCells.Count > 0)
							isAdd = true;

					if (!isAdd)
						return true;


					isDataChanged = true;
					if(winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 2 && winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 3) isDataChangedCallTHKhbs = true;

					ContentsHeader = saveHeaderIfDeleteF6F8(winFpSpread, WinSettings.ToKhaiInfo, winFpSpread.ActiveSheetIndex, sInfoF1.Tables[iCurTable].Location.DataLocationTemplateRowStart);

					// Menu G9 removes through RemoveTableF8New, returns that call's result and
					// does not forward the key.
					if (WinSettings.MenuID == "G9")
					{
						bool tableRemoved =  TAX.HTKK.Business.GeneralFunctions.RemoveTableF8New(winFpSpread.ActiveSheet, sInfoF1, iCurTable, true);
						WinDoWorkEvent.UpdateFormula(winFpSpread, winFpSpread.ActiveSheetIndex);
						revertHeaderIfDeleteF6(winFpSpread, WinSettings.ToKhaiInfo, winFpSpread.ActiveSheetIndex, ContentsHeader);
						ContentsHeader.Clear();
						return tableRemoved;
					}

					// Only repeated copies can be removed. Table 0 is refused when it is the only
					// table whose name starts with its own name, and a later table is refused when
					// its name differs from the previous table's.
					if (iCurTable == 0)
					{
						if (sInfoF1.Tables.Count(x => x.TableName.StartsWith(sInfoF1.Tables[iCurTable].TableName)) == 1)
							return false;
					}
					else if (iCurTable > 0)
					{
						if (sInfoF1.Tables[iCurTable].TableName != sInfoF1.Tables[iCurTable - 1].TableName)
						{
							return false;
						}
					}

					int idRowActive = winFpSpread.ActiveSheet.ActiveRow.Index;
					int idColActive = winFpSpread.ActiveSheet.ActiveColumn.Index;

					// The cursor is parked at row 0 while rows are removed; the 0-based target
					// computed next is applied afterwards.
					winFpSpread.ActiveSheet.SetActiveCell(0, idColActive);

					// For the last table after the first, focus goes to the previous table's
					// template start, or is offset by how far the cursor sat inside the removed
					// table. With a previous start of 20, a current start of 30 and 0-based row
					// 31, the offset is 2 and the target is 21.
					if (iCurTable == sInfoF1.Tables.Count - 1 && iCurTable > 0)
					{
						if (sInfoF1.Tables[iCurTable - 1].RowsValues.Count > 0)
						{
							idRowActive = sInfoF1.Tables[iCurTable - 1].Location.TableTemplateRowStart - 1;
						}
						else
						{
							int numRowOver = (idRowActive + 1) - sInfoF1.Tables[iCurTable].Location.TableTemplateRowStart;
							idRowActive = sInfoF1.Tables[iCurTable - 1].Location.TableTemplateRowStart - 1 + numRowOver;
						}
					}
					else
					{
						idRowActive = sInfoF1.Tables[iCurTable].Location.TableTemplateRowStart - 1;
					}

					WinSpreadProcess.RemoveTable(winFpSpread.ActiveSheet, iCurTable, sInfoF1);
					WinSpreadProcess.fpSpReindexingSheetTemplate(winFpSpread.ActiveSheet, sInfoF1);
					WinDoWorkEvent.UpdateFormula(winFpSpread, winFpSpread.ActiveSheetIndex);

					winFpSpread.ActiveSheet.SetActiveCell(idRowActive, idColActive);

					WinDoWorkEvent.KeyPress(winFpSpread, winFpSpread.ActiveSheetIndex, winFpSpread.ActiveSheet.ActiveRow.Index + 1, winFpSpread.ActiveSheet.ActiveColumn.Index + 1, null, keyData);
					revertHeaderIfDeleteF6(winFpSpread, WinSettings.ToKhaiInfo, winFpSpread.ActiveSheetIndex, ContentsHeader);
					ContentsHeader.Clear();
					return true;
				}

				#endregion
				// Any other key is not handled here.
				return false;
			}
			catch (System.Exception ex)
			{
				// Exceptions are logged and the key is reported as unhandled, so they never escape
				// key processing.
				TAX.HTKK.Utilities.Core.HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
				return false;
			}
		}
	}
}

/*
 * Handles the form's save and export buttons and fills combo-box cells. Both button handlers
 * follow the same path. First they may rerun the KHBS summary through btnTongHopKHBS_Click. Next
 * they rerun validation with WinDoWorkEvent.WinDoWorkKiemTra when the data is unvalidated, changed
 * or belongs to a listed menu. Then they read the tab colours that validation leaves: pink for
 * errors and, for menu 35 on save, yellow for warnings. Save writes the sheets through
 * WinDoWorkEvent.WinDoWorkSave and asks for confirmation while errors remain; export refuses on
 * errors and otherwise opens the export selection screen. The isDataValid, isDataChanged and
 * isDataChangedCallTHKhbs fields carry state between these handlers and the rest of the form.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Implement;

#endregion

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Turns the cell at 1-based iRow, iCol into a combo box only when its current cell type
        /// already is one, matched by the type's string name. The item list comes from the static
        /// GeneralFunctions.dicDms cache, keyed by the column number alone, so every row of that
        /// column on any sheet reuses the list first read for it. The list is read from and
        /// inserted into winFpSpread.ActiveSheet, while sView is only used for the type test.
        /// </summary>
        private void autoCombobox(SheetView sView, int iRow, int iCol, string controltype="", HTKKCMCSheetInfo sInfo = null)
        {
            ComboBoxCellType combo = new ComboBoxCellType();
            // Row and column arrive 1-based, hence the minus one for the zero-based Cells indexer.
            ICellType cellType = sView.Cells[iRow - 1, iCol - 1].CellType;
            if (cellType != null && (cellType.ToString() == (string.Format("ComboBoxCellType")) || cellType.ToString().Contains("ComboBoxCellType")))
            {
                Dictionary<string,string> listCombobx = null;
                // The first call for a column builds its list from the cell and stores it; later
                // calls take the stored list and do not reread the cell.
                if (!TAX.HTKK.Business.GeneralFunctions.dicDms.ContainsKey(iCol.ToString()))
                {
                    listCombobx = GeneralFunctions.GetDMFromCombobox(winFpSpread.ActiveSheet, iRow, iCol);
                    GeneralFunctions.dicDms.Add(iCol.ToString(), listCombobx);
                }
                else
                {
                    listCombobx = GeneralFunctions.dicDms[iCol.ToString()];
                }


                string txt = winFpSpread.ActiveSheet.Cells[iRow - 1, iCol - 1].Text;
                if (!string.IsNullOrEmpty(txt))
                {
                    // Only an exact, case-sensitive key match counts. For text "A" and keys "A"
                    // and "B", only the pair for "A" is passed, with the last flag false. No
                    // match, or empty text, passes the full list with the flag true.
                    IEnumerable<KeyValuePair<string, string>> Int = listCombobx.Where(l => l.Key.Equals(txt));
                    if (Int.Count() > 0)
                    {
                        WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, iRow, iCol,Int.ToDictionary(x=>x.Key,x=>x.Value), controltype, false, sInfo);
                    }
                    else
                    {
                        WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, iRow, iCol, listCombobx, controltype, true, sInfo);
                    }
                }
                else
                {
                    WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, iRow, iCol, listCombobx, controltype, true, sInfo);
                }
                
            }
        }
       
        /// <summary>
        /// Sự kiện cho button Ghi
        /// </summary>
        private void cmdSave_Click(object sender, EventArgs e)
        {
            try
            {
                // This covers a KHBS declaration (LoaiToKhai "B") whose summary has not been run
                // from its button and whose first sheet's data file is not yet in the DATAFILES
                // folder named by the header's mst. In that case the summary is built before
                // anything is checked or saved.
                if (WinSettings.ToKhaiInfo.KieuKHBS != "" && !isClickTongHopKHBS && WinSettings.TTPeriodInfo.LoaiToKhai == "B"
                    && !File.Exists(WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, WinSettings.ToKhaiInfo.SheetInfos[0].DataFile,
                                         HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\"
                                         , WinSettings.ToKhaiInfo.VersionXML)))
                {
                    isClickTongHopSNNC = false;
                    btnTongHopKHBS_Click(sender, e);
                }
                else if (isDataChangedCallTHKhbs && WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                {
                    isClickTongHopSNNC = false;
                    btnTongHopKHBS_Click(sender, e);
                    isDataChangedCallTHKhbs = false;
                }

                //Kiểm tra dữ liệu     
                bool checkData = true;
                bool issaveData = false;
                // Menu IDs are wrapped in '#' so only whole codes match: "B3" finds "#B3#", while
                // a bare "B" finds nothing. Listed menus are revalidated on every save even when
                // unchanged.
                const string listMauDatBiet = "#B3#B4#B5#A2#A5#A6#A7#C1#C2#C3#C4#C5#03#";
                if (listMauDatBiet.Contains("#" + WinSettings.MenuID + "#"))
                {
                    issaveData = true;
                }
                if ((!isDataValid || isDataChanged || issaveData))
                {
                    // Layout is suspended during the validation pass so the grid is not relaid out
                    // for every cell it marks; the finally block resumes it again on any exit.
                    winFpSpread.SuspendLayout();
                    WinDoWorkEvent.WinDoWorkKiemTra(winFpSpread);
                    winFpSpread.ResumeLayout();
                }
                // A type 3 KHBS gets an extra check on the last two sheets. The results are read
                // from their SheetInfos isValidData and shown by turning those tabs pink, which
                // the scan below then picks up.
                if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                {
                    Validate_01_KHBS();
                    if (!(WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].isValidData))
                    {
                        checkData = false;
                        winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].BackColor = Color.Pink;
                    }
                    if (!(WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].isValidData))
                    {
                        checkData = false;
                        winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].BackColor = Color.Pink;
                    }
                }

                bool isWarning = false;
                // Tab colours are the validation result. The loop stops at the first pink tab and,
                // for menu 35, also at the first yellow one, so isWarning is set only when a
                // yellow tab comes before any pink one in tab order.
                for (int i = 0; i < winFpSpread.Sheets.Count; i++)
                {
                    if (WinSettings.MenuID == "35")
                    {
                        if (winFpSpread.TabStrip[i].BackColor == Color.Pink)
                        {
                            checkData = false;
                            break;
                        }
                        if (winFpSpread.TabStrip[i].BackColor == Color.Yellow)
                        {
                            checkData = false;
                            isWarning = true;
                            break;
                        }
                    }
                    else
                    {
                        if (winFpSpread.TabStrip[i].BackColor == Color.Pink)
                        {
                            checkData = false;
                            break;
                        }
                    }
                }

                // When validation recorded a first sheet with errors, that sheet is passed to
                // DisplayF5F7.
                if (WinDoWorkEvent.firstSheetErr != -1)
                    DisplayF5F7(WinDoWorkEvent.firstSheetErr);

                if (!checkData)
                {
                    isDataValid = false;
                    // Menu 35 with only a warning tab is saved without asking and reported as
                    // saved, yet isDataValid stays false from the line above.
                    if (WinSettings.TTPeriodInfo.menuID == "35" && isWarning == true)
                    {
                        WinDoWorkEvent.WinDoWorkSave(winFpSpread);
                        frmMessage message = new frmMessage("0002", "3", "1");
                        message.ShowDialog();
                        isDataChanged = false;
                    }
                    else
                    {
                        bool Yes = false;
                        // When showErrorBigData allows it and the big-data error log is not empty,
                        // the log's detail form doubles as the save confirmation.
                        string Errorlog = HTKKFile.readLogErrorBigData();
                        if (showErrorBigData() && !HTKKFormater.isNullString(Errorlog))
                        {
                            frmMessageForm mBigData = new frmMessageForm("0015", "5", "Chi tiết lỗi", Errorlog);
                            mBigData.ShowDialog();
                            Yes = mBigData.Yes;
                        }
                        else
                        {
                            // For menu 37 with LoaiToKhai "C", CheckNghiaVuNTTNCN is checked
                            // first. Yes on message 0524 clears isDataChanged and closes the form,
                            // and Yes stays false so nothing is saved. No falls back to the
                            // ordinary confirmation, message 0015.
                            if (WinSettings.TTPeriodInfo.menuID == "37" && WinSettings.TTPeriodInfo.LoaiToKhai == "C")
                            {
                                bool isValidate = WinSpreadProcess.CheckNghiaVuNTTNCN(winFpSpread);
                                if (!isValidate)
                                {
                                    frmMessage msgCheckNghiaVuNTTNCN = new frmMessage("0524", "5", "2");
                                    msgCheckNghiaVuNTTNCN.setLabelButton();
                                    msgCheckNghiaVuNTTNCN.ShowDialog();
                                    bool IsYes = msgCheckNghiaVuNTTNCN.Yes;
                                    if (IsYes)
                                    {
                                        isDataChanged = false;
                                        this.Close();
                                    }
                                    else
                                    {
                                        frmMessage message = new frmMessage("0015", "5", "2");
                                        message.ShowDialog();
                                        Yes = message.Yes;
                                    }
                                }
                                else
                                {
                                    frmMessage message = new frmMessage("0015", "5", "2");
                                    message.ShowDialog();
                                    Yes = message.Yes;
                                }
                            }
                            else
                            {
                                frmMessage message = new frmMessage("0015", "5", "2");
                                message.ShowDialog();
                                Yes = message.Yes;
                            }
                        }

                        // Data with errors is written only after confirmation. On success both
                        // change flags are cleared, but isDataValid stays false, so the next save
                        // revalidates.
                        if (Yes)
                        {
                            bool result = WinDoWorkEvent.WinDoWorkSave(winFpSpread);
                            if (!result)
                            {
                                frmMessage message = new frmMessage("0003", "3", "1");
                                message.ShowDialog();
                            }
                            else
                            {
                                frmMessage message = new frmMessage("0002", "3", "1");
                                message.ShowDialog();
                                isDataChanged = false;
                                isDataChangedCallTHKhbs = false;
                            }
                        }
                    }
                }
                else
                {
                    // Valid data is saved without confirmation. Menu 37 type C can still be closed
                    // unsaved from message 0524, the same choice as in the error path.
                    if (WinSettings.MenuID == "37" && WinSettings.TTPeriodInfo.LoaiToKhai == "C")
                    {
                        bool isValidate = WinSpreadProcess.CheckNghiaVuNTTNCN(winFpSpread);
                        if (!isValidate)
                        {
                            frmMessage msgCheckNghiaVuNTTNCN = new frmMessage("0524", "5", "2");
                            msgCheckNghiaVuNTTNCN.setLabelButton();
                            msgCheckNghiaVuNTTNCN.ShowDialog();
                            bool IsYes = msgCheckNghiaVuNTTNCN.Yes;
                            if (IsYes)
                            {
                                isDataChanged = false;
                                this.Close();
                            }
                            else
                            {
                                // A failed save returns at once with message 0003 and leaves the
                                // change flags set; the finally block still resumes layout.
                                bool saved = WinDoWorkEvent.WinDoWorkSave(winFpSpread);
                                if (!saved)
                                {
                                    frmMessage errMessage = new frmMessage("0003", "3", "1");
                                    errMessage.ShowDialog();
                                    return;
                                }
                                // After a successful save under menu 100_1, SetPropertyHeader
                                // reloads WinSettings.HTKKHeaderInfo for the same mst.
                                if (WinSettings.MenuID.Equals("100_1"))
                                {
                                    HTKKFactory.GetInstanceHTKKHeader().SetPropertyHeader(ref WinSettings.HTKKHeaderInfo, WinSettings.HTKKHeaderInfo.mst);
                                }
                                frmMessage message = new frmMessage("0002", "3", "1");
                                message.ShowDialog();
                                isDataChanged = false;
                                isDataValid = true;
                            }
                        }
                        else
                        {
                            bool saved = WinDoWorkEvent.WinDoWorkSave(winFpSpread);
                            if (!saved)
                            {
                                frmMessage errMessage = new frmMessage("0003", "3", "1");
                                errMessage.ShowDialog();
                                return;
                            }
                            if (WinSettings.MenuID.Equals("100_1"))
                            {
                                HTKKFactory.GetInstanceHTKKHeader().SetPropertyHeader(ref WinSettings.HTKKHeaderInfo, WinSettings.HTKKHeaderInfo.mst);
                            }
                            frmMessage message = new frmMessage("0002", "3", "1");
                            message.ShowDialog();
                            isDataChanged = false;
                            isDataValid = true;
                        }
                    }
                    else
                    {
                        bool saved = WinDoWorkEvent.WinDoWorkSave(winFpSpread);
                        if (!saved)
                        {
                            frmMessage errMessage = new frmMessage("0003", "3", "1");
                            errMessage.ShowDialog();
                            return;
                        }
                        if (WinSettings.MenuID.Equals("100_1"))
                        {
                            HTKKFactory.GetInstanceHTKKHeader().SetPropertyHeader(ref WinSettings.HTKKHeaderInfo, WinSettings.HTKKHeaderInfo.mst);
                        }
                        frmMessage message = new frmMessage("0002", "3", "1");
                        message.ShowDialog();
                        isDataChanged = false;
                        // With isDataValid true, a later save skips the full validation unless
                        // data changes or the menu is in the listed set.
                        isDataValid = true;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception is logged under this method's name and reported with the failure
                // message.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);

                frmMessage message = new frmMessage("0003", "3", "1", "Cảnh báo");
                message.ShowDialog();
            }
            finally
            {
                // Runs on every path, including the early returns, so the grid is not left
                // suspended.
                winFpSpread.ResumeLayout();
            }
        }

        /// <summary>
        /// Sự kiện cho button Xuất tờ khai
        /// </summary>
        private void cmdExport_Click(object sender, EventArgs e)
        {
            try
            {
                // Hands the cell held in cellActiveWhileTab to
                // WinDoWorkEvent.CellChangeBeforClickTab as a 1-based row and column before any
                // check runs.
                WinDoWorkEvent.CellChangeBeforClickTab(winFpSpread, winFpSpread.ActiveSheetIndex, (cellActiveWhileTab.Row.Index + 1), cellActiveWhileTab.Column.Index + 1);
                //Kiểm tra dữ liệu               
                bool checkData = true;
                bool issaveData = false;
                // Same whole-code match as on save, but this list lacks "03", so that menu is
                // revalidated on export only when unvalidated or changed.
                const string listMauDatBiet = "#B3#B4#B5#A2#A5#A6#A7#C1#C2#C3#C4#C5#";
                if (listMauDatBiet.Contains("#" + WinSettings.MenuID + "#"))
                {
                    issaveData = true;
                }

                // Unlike save, the automatic KHBS summary here needs KieuKHBS "3", not just a
                // non-empty type.
                if (WinSettings.ToKhaiInfo.KieuKHBS == "3" && !isClickTongHopKHBS && WinSettings.TTPeriodInfo.LoaiToKhai == "B" 
                    && !File.Exists(WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, WinSettings.ToKhaiInfo.SheetInfos[0].DataFile,
                                         HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\"
                                         , WinSettings.ToKhaiInfo.VersionXML)))
                {
                    isClickTongHopSNNC = false;
                    btnTongHopKHBS_Click(sender, e);
                }
                else if (isDataChangedCallTHKhbs && WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                {
                    isClickTongHopSNNC = false;
                    btnTongHopKHBS_Click(sender, e);
                    isDataChangedCallTHKhbs = false;
                }

                // The grid's AccessibleDefaultActionDescription is set to "NotCheck" while the
                // export checks run. It is restored from this copy on each return path below.
                string getAccessibleDefaultActionDescription = winFpSpread.AccessibleDefaultActionDescription;
                winFpSpread.AccessibleDefaultActionDescription = "NotCheck";

                winFpSpread.SuspendLayout();
                // Full validation runs only when needed, but a type 3 KHBS gets its last-two-sheet
                // check either way, so those tabs are re-marked before every export.
                if (!isDataValid || isDataChanged || issaveData)
                {
                   
                    WinDoWorkEvent.WinDoWorkKiemTra(winFpSpread);
                    if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                    {
                        Validate_01_KHBS();
                        if (!(WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].isValidData))
                        {
                            checkData = false;
                            winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].BackColor = Color.Pink;
                        }
                        if (!(WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].isValidData))
                        {
                            checkData = false;
                            winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].BackColor = Color.Pink;
                        }
                    }
                }
                else if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                {
                    Validate_01_KHBS();
                    if (!(WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].isValidData))
                    {
                        checkData = false;
                        winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].BackColor = Color.Pink;
                    }
                    if (!(WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].isValidData))
                    {
                        checkData = false;
                        winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].BackColor = Color.Pink;
                    }
                }
                winFpSpread.ResumeLayout();
                // Only pink tabs fail here; unlike save, yellow tabs do not block export for any
                // menu.
                for (int i = 0; i < winFpSpread.Sheets.Count; i++)
                {
                    if (winFpSpread.TabStrip[i].BackColor == Color.Pink)
                    {
                        checkData = false;
                        break;
                    }
                }
                // Menus 78 and A1 need exactly one of SheetInfos[2] and [3]. Because && binds
                // tighter than ||, both null or both present gives message 0478 and stops.
                if (WinSettings.MenuID.Equals("78") || WinSettings.MenuID.Equals("A1"))
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[2] == null && WinSettings.ToKhaiInfo.SheetInfos[3] == null || WinSettings.ToKhaiInfo.SheetInfos[2] != null && WinSettings.ToKhaiInfo.SheetInfos[3] != null)
                    {
                        frmMessage message = new frmMessage("0478", "3", "3");
                        message.ShowDialog();
                        winFpSpread.AccessibleDefaultActionDescription = getAccessibleDefaultActionDescription;
                        return;
                    }
                }
                // C1 needs SheetInfos[1] plus at least one of [2] or [3]. The empty branch means
                // the check passed; anything else shows 0498 and stops.
                if (WinSettings.MenuID.Equals("C1"))
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[1] != null && (WinSettings.ToKhaiInfo.SheetInfos[2] != null || WinSettings.ToKhaiInfo.SheetInfos[3] != null)) { }
                    else
                    {
                        frmMessage message = new frmMessage("0498", "3", "3");
                        message.ShowDialog();
                        winFpSpread.AccessibleDefaultActionDescription = getAccessibleDefaultActionDescription;
                        return;
                    }
                }
                // C2 needs both SheetInfos[1] and [2], with the same message 0498.
                if (WinSettings.MenuID.Equals("C2"))
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[1] != null && WinSettings.ToKhaiInfo.SheetInfos[2] != null)
                    {
                    }
                    else
                    {
                        frmMessage message = new frmMessage("0498", "3", "3");
                        message.ShowDialog();
                        winFpSpread.AccessibleDefaultActionDescription = getAccessibleDefaultActionDescription;
                        return;
                    }
                }
                // C3 to C5 need SheetInfos[1] and [2], with message 0499. These sheet checks run
                // before the error test, so a missing sheet is reported ahead of any validation
                // errors.
                if (WinSettings.MenuID.Equals("C3") || WinSettings.MenuID.Equals("C4") || WinSettings.MenuID.Equals("C5"))
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[1] == null || WinSettings.ToKhaiInfo.SheetInfos[2] == null)
                    {
                        frmMessage message = new frmMessage("0499", "3", "3");
                        message.ShowDialog();
                        winFpSpread.AccessibleDefaultActionDescription = getAccessibleDefaultActionDescription;
                        return;
                    }
                }

                // Menu 35 stops with message 0039 when any pink tab or failed KHBS sheet remains.
                // Other menus show 0016 and fall through to restore the description.
                if (WinSettings.MenuID == "35" && checkData == false)
                {
                    winFpSpread.ResumeLayout();
                    frmMessage message = new frmMessage("0039", "3", "3");
                    message.ShowDialog();
                    winFpSpread.AccessibleDefaultActionDescription = getAccessibleDefaultActionDescription;
                    return;
                }
                else if (checkData == false)
                {
                    winFpSpread.ResumeLayout();
                    frmMessage message = new frmMessage("0016", "3", "3");
                    message.ShowDialog();
                }
                else
                {
                    // Only data with no pink tab and no failed KHBS check reaches export. The
                    // selection screen is built on this grid, placed in the panelChild of
                    // WinSettings.myWinToKhai, and that panel takes focus.
                    frmWinSelectExport frm = new frmWinSelectExport(this.winFpSpread);
                    FormProcess.AddControl(frm, WinSettings.myWinToKhai.panelChild);                    
                    this.ActiveControl = WinSettings.myWinToKhai.panelChild;
                }

                winFpSpread.AccessibleDefaultActionDescription = getAccessibleDefaultActionDescription;
            }
            catch (Exception ex)
            {
                // Exceptions are only logged here; unlike save, no message is shown.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

/*
 * Backs four buttons of the form: loading a workbook into the on-screen spreadsheet winFpSpread,
 * deleting the active sheet, closing the form, and checking the entered data. Loading opens the
 * chosen file into a separate FpSpread and compares identifying cells with WinSettings.TTinChung
 * and WinSettings.TTPeriodInfo for the current MenuID. Values are copied across only after those
 * checks pass. Deleting first runs per-MenuID rules that refuse certain sheet indexes, then asks
 * for confirmation and either closes the form or hides sheets whose SheetInfos entry is null. Load
 * and delete set isDataChanged and isDataChangedCallTHKhbs; these flags make exit offer to save
 * and, with isDataValid, decide whether the check reruns validation or reads the pink tab colours
 * left by the last run.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;

namespace HTKK {
    public partial class frmWinToKhai : Form {

        /// <summary>
        /// co mo file Excel khi tai to khai
        /// </summary>
        private const FarPoint.Excel.ExcelOpenFlags ExcelImportFlags = FarPoint.Excel.ExcelOpenFlags.NewFile;

        /// <summary>
        /// Reads the picked workbook into its own FpSpread, so winFpSpread stays untouched until
        /// every check for the current MenuID passes; any mismatch shows a message and returns with
        /// nothing copied.
        /// </summary>
        private void cmdLoadToKhai_Click(object sender, EventArgs e) {
            try {
                winFpSpread.SuspendLayout();
                OpenFileDialog ofile = new OpenFileDialog();
                ofile.DefaultExt = "xls";
                ofile.Filter = "Excel file (*.xls, *.xlsx)|*.xls; *.xlsx";
                ofile.AddExtension = true;
                ofile.RestoreDirectory = true;
                ofile.Title = "Chọn file tải lên?";
                DialogResult result = ofile.ShowDialog();
                // Cancelling the dialog skips the whole import and goes straight to ResumeLayout
                // with no change to the form or its flags.
                if (result == DialogResult.OK) {
                    //Kiem tra file dang bi khoa
                    System.IO.FileInfo T = new System.IO.FileInfo(ofile.FileName);
                    // When HTKKFile.IsFileLocked reports the file as locked, a notice is shown and
                    // the workbook is never opened.
                    if (HTKKFile.IsFileLocked(T)) {
                        frmMessage messag = new frmMessage("0105", "3", "1", "Thông báo");
                        messag.ShowDialog();
                        return;
                    }
                    //Load du lieu
                    FpSpread fpSpread = new FpSpread();
                    // When OpenExcel returns false, the block below is skipped and no message is
                    // shown, so a file that cannot be opened ends silently.
                    bool result1 = fpSpread.OpenExcel(ofile.FileName, ExcelImportFlags);

                    if (result1) {
                        // These hold the values read back from the workbook; each MenuID block
                        // fills only the ones it compares, and the rest stay empty strings.
                        string MST = "";
                        string kyKKhai1 = "";
                        string kyKKhai2 = "";
                        string kyKKhai3 = "";
                        string kyKKhai4 = "";
                        string kyKKhai5 = "";
                        string kyKKhai6 = "";
                        string kyKKhai7 = "";
                        string DonVi = "";
                        // Each MenuID block reads fixed cells of that menu's workbook layout.
                        // Cells takes zero-based indexes, so row index 9 is sheet row 10, and
                        // subtracting one from ColumnLettersToIndex gives the zero-based column
                        // that Cells expects.
                        if (WinSettings.MenuID == "33") {
                            MST = fpSpread.Sheets[0].Cells[9, HTKKFile.ColumnLettersToIndex("D") - 1].Text;
                            // Only this menu strips dashes before comparing, so "12-34" in the
                            // sheet matches an mst of "1234"; the other menus compare the trimmed
                            // text as it is.
                            if (MST.Trim().Replace("-", "") != WinSettings.TTinChung.mst) {
                                frmMessage messag = new frmMessage("0438", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }
                            // The period fields sit on sheet row 4 in columns H, L and N and are
                            // compared untrimmed, so a stray space in the cell counts as a
                            // mismatch.
                            kyKKhai1 = fpSpread.Sheets[0].Cells[3, HTKKFile.ColumnLettersToIndex("H") - 1].Text;
                            kyKKhai2 = fpSpread.Sheets[0].Cells[3, HTKKFile.ColumnLettersToIndex("L") - 1].Text;
                            kyKKhai3 = fpSpread.Sheets[0].Cells[3, HTKKFile.ColumnLettersToIndex("N") - 1].Text;

                            // All three period parts must match; if any one differs, the same
                            // message as the MST mismatch is shown.
                            if (kyKKhai1 != WinSettings.TTinChung.kyKKhai ||
                                kyKKhai2 != WinSettings.TTinChung.kyKKhaiTuThang ||
                                kyKKhai3 != WinSettings.TTinChung.kyKKhaiDenThang) {
                                frmMessage messag = new frmMessage("0438", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }
                        }
                        // Same checks as menu 33, with each cell two columns further right (F, J,
                        // N, P) and without removing dashes from the MST.
                        if (WinSettings.MenuID == "37") {
                            MST = fpSpread.Sheets[0].Cells[9, HTKKFile.ColumnLettersToIndex("F") - 1].Text;
                            if (MST.Trim() != WinSettings.TTinChung.mst) {
                                frmMessage messag = new frmMessage("0438", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }

                            kyKKhai1 = fpSpread.Sheets[0].Cells[3, HTKKFile.ColumnLettersToIndex("J") - 1].Text;
                            kyKKhai2 = fpSpread.Sheets[0].Cells[3, HTKKFile.ColumnLettersToIndex("N") - 1].Text;
                            kyKKhai3 = fpSpread.Sheets[0].Cells[3, HTKKFile.ColumnLettersToIndex("P") - 1].Text;
                            if (kyKKhai1 != WinSettings.TTinChung.kyKKhai ||
                                kyKKhai2 != WinSettings.TTinChung.kyKKhaiTuThang ||
                                kyKKhai3 != WinSettings.TTinChung.kyKKhaiDenThang) {
                                frmMessage messag = new frmMessage("0438", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }
                        }
                        // Here the MST is read from G7 of the first sheet. The period code and
                        // date range come from column V of the last sheet in the workbook, rows
                        // 48, 32 and 33.
                        if (WinSettings.MenuID == "78") {
                            MST = fpSpread.Sheets[0].Cells[6, HTKKFile.ColumnLettersToIndex("G") - 1].Text;
                            if (MST.Trim() != WinSettings.TTinChung.mst) {
                                frmMessage messag = new frmMessage("0438", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }
                            // Sheets.Count - 1 picks the last sheet whatever its name, so a
                            // workbook with an extra trailing sheet is read from that sheet
                            // instead.
                            kyKKhai1 = fpSpread.Sheets[fpSpread.Sheets.Count - 1].Cells[47, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
                            kyKKhai4 = fpSpread.Sheets[fpSpread.Sheets.Count - 1].Cells[31, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
                            kyKKhai5 = fpSpread.Sheets[fpSpread.Sheets.Count - 1].Cells[32, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
                            if (kyKKhai1 != WinSettings.TTinChung.kyKKhai ||
                                kyKKhai4 != WinSettings.TTinChung.kyKKhaiTuNgay ||
                                kyKKhai5 != WinSettings.TTinChung.kyKKhaiDenNgay) {
                                frmMessage messag = new frmMessage("0438", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }

                            // The unit code in F40 of the first sheet must equal
                            // TTPeriodInfo.DonViTinhMa. A mismatch shows a message of its own,
                            // separate from the identity mismatch.
                            DonVi = fpSpread.Sheets[0].Cells[39, HTKKFile.ColumnLettersToIndex("F") - 1].Text;
                            if (DonVi.Trim() != WinSettings.TTPeriodInfo.DonViTinhMa) {
                                frmMessage messag = new frmMessage("0452", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }
                        }
                        // A1 and A3 read the same cells. Instead of the period code, they compare
                        // quarter and year from V47 and V48 of the last sheet, and they also check
                        // the date range and unit code as menu 78 does.
                        if (WinSettings.MenuID == "A1") {
                            MST = fpSpread.Sheets[0].Cells[6, HTKKFile.ColumnLettersToIndex("G") - 1].Text;
                            if (MST.Trim() != WinSettings.TTinChung.mst) {
                                frmMessage messag = new frmMessage("0438", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }
                            kyKKhai6 = fpSpread.Sheets[fpSpread.Sheets.Count - 1].Cells[46, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
                            kyKKhai7 = fpSpread.Sheets[fpSpread.Sheets.Count - 1].Cells[47, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
                            kyKKhai4 = fpSpread.Sheets[fpSpread.Sheets.Count - 1].Cells[31, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
                            kyKKhai5 = fpSpread.Sheets[fpSpread.Sheets.Count - 1].Cells[32, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
                            if (kyKKhai6 != WinSettings.TTinChung.quy ||
                                kyKKhai7 != WinSettings.TTinChung.nam ||
                                kyKKhai4 != WinSettings.TTinChung.kyKKhaiTuNgay ||
                                kyKKhai5 != WinSettings.TTinChung.kyKKhaiDenNgay) {
                                frmMessage messag = new frmMessage("0438", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }
                            DonVi = fpSpread.Sheets[0].Cells[39, HTKKFile.ColumnLettersToIndex("F") - 1].Text;
                            if (DonVi.Trim() != WinSettings.TTPeriodInfo.DonViTinhMa) {
                                frmMessage messag = new frmMessage("0452", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }
                        }
                        // Identical in cells and comparisons to the A1 block.
                        if (WinSettings.MenuID == "A3") {
                            MST = fpSpread.Sheets[0].Cells[6, HTKKFile.ColumnLettersToIndex("G") - 1].Text;
                            if (MST.Trim() != WinSettings.TTinChung.mst) {
                                frmMessage messag = new frmMessage("0438", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }
                            kyKKhai6 = fpSpread.Sheets[fpSpread.Sheets.Count - 1].Cells[46, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
                            kyKKhai7 = fpSpread.Sheets[fpSpread.Sheets.Count - 1].Cells[47, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
                            kyKKhai4 = fpSpread.Sheets[fpSpread.Sheets.Count - 1].Cells[31, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
                            kyKKhai5 = fpSpread.Sheets[fpSpread.Sheets.Count - 1].Cells[32, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
                            if (kyKKhai6 != WinSettings.TTinChung.quy ||
                                kyKKhai7 != WinSettings.TTinChung.nam ||
                                kyKKhai4 != WinSettings.TTinChung.kyKKhaiTuNgay ||
                                kyKKhai5 != WinSettings.TTinChung.kyKKhaiDenNgay) {
                                frmMessage messag = new frmMessage("0438", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }
                            DonVi = fpSpread.Sheets[0].Cells[39, HTKKFile.ColumnLettersToIndex("F") - 1].Text;
                            if (DonVi.Trim() != WinSettings.TTPeriodInfo.DonViTinhMa) {
                                frmMessage messag = new frmMessage("0452", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }
                        }
                        // Like menu 78, but the MST is read from G4 and no unit code is checked.
                        if (WinSettings.MenuID == "53") {
                            MST = fpSpread.Sheets[0].Cells[3, HTKKFile.ColumnLettersToIndex("G") - 1].Text;
                            if (MST.Trim() != WinSettings.TTinChung.mst) {
                                frmMessage messag = new frmMessage("0438", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }
                            kyKKhai1 = fpSpread.Sheets[fpSpread.Sheets.Count - 1].Cells[47, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
                            kyKKhai4 = fpSpread.Sheets[fpSpread.Sheets.Count - 1].Cells[31, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
                            kyKKhai5 = fpSpread.Sheets[fpSpread.Sheets.Count - 1].Cells[32, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
                            if (kyKKhai1 != WinSettings.TTinChung.kyKKhai ||
                                kyKKhai4 != WinSettings.TTinChung.kyKKhaiTuNgay ||
                                kyKKhai5 != WinSettings.TTinChung.kyKKhaiDenNgay) {
                                frmMessage messag = new frmMessage("0438", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }
                        }
                        // The MST comes from D9 and the period fields from row 5 (E, G, I); the
                        // comparison is the same as for menu 33 but without removing dashes.
                        if (WinSettings.MenuID == "39") {
                            MST = fpSpread.Sheets[0].Cells[8, HTKKFile.ColumnLettersToIndex("D") - 1].Text;
                            if (MST.Trim() != WinSettings.TTinChung.mst) {
                                frmMessage messag = new frmMessage("0438", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }

                            kyKKhai1 = fpSpread.Sheets[0].Cells[4, HTKKFile.ColumnLettersToIndex("E") - 1].Text;
                            kyKKhai2 = fpSpread.Sheets[0].Cells[4, HTKKFile.ColumnLettersToIndex("G") - 1].Text;
                            kyKKhai3 = fpSpread.Sheets[0].Cells[4, HTKKFile.ColumnLettersToIndex("I") - 1].Text;

                            if (kyKKhai1 != WinSettings.TTinChung.kyKKhai ||
                                kyKKhai2 != WinSettings.TTinChung.kyKKhaiTuThang ||
                                 kyKKhai3 != WinSettings.TTinChung.kyKKhaiDenThang) {
                                frmMessage messag = new frmMessage("0438", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }
                        }
                        // B2 and O9 read the MST from G12 and only the period code from M4.
                        if (WinSettings.MenuID == "B2" || WinSettings.MenuID == "O9") {
                            MST = fpSpread.Sheets[0].Cells[11, HTKKFile.ColumnLettersToIndex("G") - 1].Text;
                            if (MST.Trim() != WinSettings.TTinChung.mst) {
                                frmMessage messag = new frmMessage("0438", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }

                            kyKKhai1 = fpSpread.Sheets[0].Cells[3, HTKKFile.ColumnLettersToIndex("M") - 1].Text;

                            if (kyKKhai1 != WinSettings.TTinChung.kyKKhai ||
                                kyKKhai2 != WinSettings.TTinChung.kyKKhaiTuThang ||
                                 kyKKhai3 != WinSettings.TTinChung.kyKKhaiDenThang) {
                                frmMessage messag = new frmMessage("0438", "3", "3", "Thông báo");
                                messag.ShowDialog();
                                return;
                            }
                        }
                        // Both flags are set before the copy is attempted, so a failed copy also
                        // leaves the form marked as changed, and exit will then offer to save.
                        isDataChanged = true;
                        isDataChangedCallTHKhbs = true;
                        // setValueSpreadImpToForm receives the on-screen spreadsheet, the loaded
                        // workbook and SheetInfos. On a true result the form is reloaded, then
                        // FinishImportExcel runs on the refreshed spreadsheet, and only after that
                        // is the success message shown.
                        if (WinSpreadProcess.setValueSpreadImpToForm(winFpSpread, fpSpread, WinSettings.ToKhaiInfo.SheetInfos)) {
                            frmToKhai_ReLoad();
                            WinDoWorkEvent.FinishImportExcel(winFpSpread, WinSettings.ToKhaiInfo);
                            frmMessage messag = new frmMessage("0432", "3", "1", "Thông báo");
                            messag.ShowDialog();
                        }
                        else {
                            // On a false result the form is neither reloaded nor finished, but the
                            // changed flags set above stay on.
                            frmMessage messag = new frmMessage("0433", "3", "1", "Thông báo");
                            messag.ShowDialog();
                        }
                    }
                }
                // This is reached after a cancelled dialog, a failed OpenExcel or a completed
                // import.
                winFpSpread.ResumeLayout();
            }
            catch (Exception ex) {
                // Any exception, for example from reading a cell or sheet the workbook does not
                // have, is logged under this method's name and reported with a generic message.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                frmMessage messag = new frmMessage("0106", "3", "3", "Thông báo");
                messag.ShowDialog();
            }
        }

        /// <summary>
        /// Runs a chain of MenuID-specific guards that refuse to delete particular sheets, then
        /// asks for confirmation and deletes the active sheet through WinDoWorkDelete. The guards
        /// are tested in order, and the first one that matches shows its message and returns.
        /// </summary>
        private void cmdDelete_Click(object sender, EventArgs e) {
            try {
                // These defaults survive only when the user declines, and then they are never
                // read.
                int selectedSheetIndex = -1;
                string selectedSheetName = "";
                frmMessage messag;


                if (WinSettings.MenuID == "99") {
                    // The TieuMucHachToanVal code decides which sheets are locked: 0002 locks
                    // sheets 1 and 2, 0007 locks sheet 5 and 0006 locks sheet 3. Any other code
                    // allows every sheet.
                    string PhuongPhapLap = WinSettings.TTPeriodInfo.TieuMucHachToanVal;
                    if (PhuongPhapLap == "0002" && (winFpSpread.ActiveSheetIndex == 1 || winFpSpread.ActiveSheetIndex == 2)) {
                        messag = new frmMessage("0665", "3", "3", "Thông báo");
                        messag.ShowDialog();
                        return;
                    }
                    if (PhuongPhapLap == "0007" && winFpSpread.ActiveSheetIndex == 5) {
                        messag = new frmMessage("0663", "3", "3", "Thông báo");
                        messag.ShowDialog();
                        return;
                    }
                    if (PhuongPhapLap == "0006" && winFpSpread.ActiveSheetIndex == 3) {
                        messag = new frmMessage("0664", "3", "3", "Thông báo");
                        messag.ShowDialog();
                        return;
                    }
                }

                if (WinSettings.MenuID == "G5") {
                    // ArrayCellId gives a cell position with the column in [0] and the row in [1],
                    // as the Cells[row, column] calls below use it. Convert.ToBoolean turns a null
                    // cell value into false; a text that is not a boolean throws, which ends in
                    // the catch and only logs.
                    int[] intCheck17 = GeneralFunctions.ArrayCellId("B_6");
                    int[] intCheck18 = GeneralFunctions.ArrayCellId("B_8");
                    int[] intCheck19 = GeneralFunctions.ArrayCellId("B_10");
                    int[] intCheck20 = GeneralFunctions.ArrayCellId("B_13");
                    int[] intCheck21 = GeneralFunctions.ArrayCellId("B_15");
                    int[] intCheck22 = GeneralFunctions.ArrayCellId("B_17");
                    bool boolCheck17 = Convert.ToBoolean(winFpSpread.Sheets[0].Cells[intCheck17[1], intCheck17[0]].Value);
                    bool boolCheck18 = Convert.ToBoolean(winFpSpread.Sheets[0].Cells[intCheck18[1], intCheck18[0]].Value);
                    bool boolCheck19 = Convert.ToBoolean(winFpSpread.Sheets[0].Cells[intCheck19[1], intCheck19[0]].Value);
                    bool boolCheck20 = Convert.ToBoolean(winFpSpread.Sheets[0].Cells[intCheck20[1], intCheck20[0]].Value);
                    bool boolCheck21 = Convert.ToBoolean(winFpSpread.Sheets[0].Cells[intCheck21[1], intCheck21[0]].Value);
                    bool boolCheck22 = Convert.ToBoolean(winFpSpread.Sheets[0].Cells[intCheck22[1], intCheck22[0]].Value);
                    // Sheet 1 is protected whenever B_10 is ticked. Sheet 2 is protected only when
                    // B_13 is the single ticked box of the six, e.g. B_13 true and B_6, B_8, B_10,
                    // B_15 and B_17 all false.
                    if (boolCheck19 == true && winFpSpread.ActiveSheetIndex == 1) {
                        messag = new frmMessage("0562", "3", "1", "Thông báo");
                        messag.ShowDialog();
                        return;
                    } else if (boolCheck17 == false && boolCheck18 == false && boolCheck19 == false && boolCheck20 == true && boolCheck21 == false && boolCheck22 == false && winFpSpread.ActiveSheetIndex == 2) {
                        messag = new frmMessage("0563", "3", "1", "Thông báo");
                        messag.ShowDialog();
                        return;
                    }
                }
                if (WinSettings.MenuID == "G7") {
                    int[] intCheck1 = GeneralFunctions.ArrayCellId("Q_10");
                    int[] intCheck2 = GeneralFunctions.ArrayCellId("Q_12");

                    // Q_10 ticked protects sheet 1 and Q_12 ticked protects sheet 2; both cases
                    // show the same message.
                    bool boolCheck1 = Convert.ToBoolean(winFpSpread.Sheets[0].Cells[intCheck1[1], intCheck1[0]].Value);
                    bool boolCheck2 = Convert.ToBoolean(winFpSpread.Sheets[0].Cells[intCheck2[1], intCheck2[0]].Value);
                    if (winFpSpread.ActiveSheetIndex == 1 && boolCheck1 == true) {
                        messag = new frmMessage("0537", "3", "1", "Thông báo");
                        messag.ShowDialog();
                        return;
                    } else if (boolCheck2 == true && winFpSpread.ActiveSheetIndex == 2) {
                        messag = new frmMessage("0537", "3", "1", "Thông báo");
                        messag.ShowDialog();
                        return;
                    }
                }
                if ((WinSettings.MenuID == "31" || WinSettings.MenuID == "G8") && winFpSpread.ActiveSheetIndex == 1) {
                    // Sheet 1 of menus 31 and G8 cannot be deleted in the last period of a year,
                    // meaning quarter 4 for "Q" periods or month 12 for "M" periods. ConvertToInt
                    // is given a fallback of 0, which matches neither.
                    if ((WinSettings.TTPeriodInfo.KieuKy == "Q" && ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Quy, 0) == 4) || (WinSettings.TTPeriodInfo.KieuKy == "M" && ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0) == 12)) {
                        messag = new frmMessage("0368", "3", "1", "Thông báo");
                        messag.ShowDialog();
                        return;
                    }
                }

                // For these four menus sheet 1 can never be deleted, and A3 also protects sheet 2.
                if (WinSettings.MenuID.Equals("78") || WinSettings.MenuID.Equals("53") || WinSettings.MenuID.Equals("A1") || WinSettings.MenuID.Equals("A3")) {
                    if (winFpSpread.ActiveSheetIndex == 1) {
                        messag = new frmMessage("0475", "3", "3", "Thông báo");
                        messag.ShowDialog();
                        return;
                    }
                    if (WinSettings.MenuID.Equals("A3")) {
                        if (winFpSpread.ActiveSheetIndex == 2) {
                            messag = new frmMessage("0479", "3", "3", "Thông báo");
                            messag.ShowDialog();
                            return;
                        }
                    }
                }
                // A2 and A5 protect sheets 1 and 4, and B3 and B5 below do the same, each with its
                // own message.
                if (WinSettings.MenuID.Equals("A2") || WinSettings.MenuID.Equals("A5")) {
                    if (winFpSpread.ActiveSheetIndex == 1 || winFpSpread.ActiveSheetIndex == 4) {
                        messag = new frmMessage("0485", "3", "3", "Thông báo");
                        messag.ShowDialog();
                        return;
                    }
                }
                if (WinSettings.MenuID.Equals("A6")) {
                    if (winFpSpread.ActiveSheetIndex == 1) {
                        messag = new frmMessage("0486", "3", "3", "Thông báo");
                        messag.ShowDialog();
                        return;
                    }
                }
                if (WinSettings.MenuID.Equals("A7")) {
                    if (winFpSpread.ActiveSheetIndex == 1) {
                        messag = new frmMessage("0484", "3", "3", "Thông báo");
                        messag.ShowDialog();
                        return;
                    }
                }
                if (WinSettings.MenuID.Equals("B3")) {
                    if (winFpSpread.ActiveSheetIndex == 1 || winFpSpread.ActiveSheetIndex == 4) {
                        messag = new frmMessage("0491", "3", "3", "Thông báo");
                        messag.ShowDialog();
                        return;
                    }
                }
                if (WinSettings.MenuID.Equals("B5")) {
                    if (winFpSpread.ActiveSheetIndex == 1 || winFpSpread.ActiveSheetIndex == 4) {
                        messag = new frmMessage("0493", "3", "3", "Thông báo");
                        messag.ShowDialog();
                        return;
                    }
                }
                if (WinSettings.MenuID.Equals("B4")) {
                    if (winFpSpread.ActiveSheetIndex == 1) {
                        messag = new frmMessage("0492", "3", "3", "Thông báo");
                        messag.ShowDialog();
                        return;
                    }
                }
                // C2 is covered here for sheet 1 and again by the next block for sheet 2, so for
                // C2 both sheets give message 0498.
                if (WinSettings.MenuID.Equals("C1") || WinSettings.MenuID.Equals("C2")) {
                    if (winFpSpread.ActiveSheetIndex == 1) {
                        messag = new frmMessage("0498", "3", "3", "Thông báo");
                        messag.ShowDialog();
                        return;
                    }
                }
                if (WinSettings.MenuID.Equals("C2")) {
                    if (winFpSpread.ActiveSheetIndex == 2) {
                        messag = new frmMessage("0498", "3", "3", "Thông báo");
                        messag.ShowDialog();
                        return;
                    }
                }
                // C3, C4 and C5 share one rule that protects sheets 1 and 2.
                if (WinSettings.MenuID.Equals("C3") || WinSettings.MenuID.Equals("C4") || WinSettings.MenuID.Equals("C5")) {
                    if (winFpSpread.ActiveSheetIndex == 1 || winFpSpread.ActiveSheetIndex == 2) {
                        messag = new frmMessage("0499", "3", "3", "Thông báo");
                        messag.ShowDialog();
                        return;
                    }
                }
                //Delete sheet
                string typeMessage = "";
                // Chooses the confirmation text, 0012 when this delete will close the form and
                // 0032 otherwise; the same test is repeated after confirmation to choose between
                // closing and hiding. The menu list is checked with string.Contains, which is a
                // substring test on the comma-separated text.
                if (winFpSpread.ActiveSheetIndex == 0 || WinSettings.MenuID == "33" || WinSettings.MenuID == "B9" || WinSettings.MenuID == "P2" || WinSettings.MenuID == "B8" || WinSettings.MenuID == "37" || WinSettings.MenuID == "N7" ||
                    (WinSettings.MenuID == "T8" && winFpSpread.ActiveSheetIndex == 3) ||
                    (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && !"30,I5,K9,K1,M7,K6,K8,73,55,71,31,P2".Contains(WinSettings.MenuID) && WinSettings.ToKhaiInfo.KieuKHBS != "3") || winFpSpread.ActiveSheet.SheetName == "KHBS" ||
                     winFpSpread.ActiveSheet.SheetName == "01-KHBS"
                    || winFpSpread.ActiveSheet.SheetName == "01-1/KHBS") {
                    typeMessage = "0012";
                } else {
                    typeMessage = "0032";
                }
                // mess.Yes is true only when the user confirms; any other answer takes the else
                // branch and returns with nothing deleted.
                frmMessage mess = new frmMessage(typeMessage, "5", "2", "Thông báo");
                mess.ShowDialog();
                if (mess.Yes) {
                    // The index and name are captured before WinDoWorkDelete runs, because the
                    // delete can change which sheet is active.
                    selectedSheetIndex = winFpSpread.ActiveSheetIndex;
                    selectedSheetName = winFpSpread.ActiveSheet.SheetName;
                    // WinDoWorkDelete receives the spreadsheet, the WinSettings.DicSheet map and
                    // the index of the sheet to remove.
                    WinDoWorkEvent.WinDoWorkDelete(winFpSpread, WinSettings.DicSheet, winFpSpread.ActiveSheetIndex);
                    frmHTKKSystems frm1 = new frmHTKKSystems();
                    // This is evaluated after WinDoWorkDelete, so it uses the sheet index and
                    // sheet name saved before the delete call, not the sheet active after it.
                    if (selectedSheetIndex == 0 || WinSettings.MenuID == "33" || WinSettings.MenuID == "B9" || WinSettings.MenuID == "P2" || WinSettings.MenuID == "B8" || WinSettings.MenuID == "37" || WinSettings.MenuID == "N7" ||
                        (WinSettings.MenuID == "T8" && selectedSheetIndex == 3) ||
                        (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && !"30,I5,K9,K1,M7,K6,K8,73,55,71,31,P2".Contains(WinSettings.MenuID) && WinSettings.ToKhaiInfo.KieuKHBS != "3") || selectedSheetName == "KHBS"
                        || selectedSheetName == "01-KHBS"
                        || selectedSheetName == "01-1/KHBS") {
                        // isDeleteEvent is set before Close, so it already holds true while the
                        // form is closing.
                        isDeleteEvent = true;
                        Close();

                    } else {
                        // Otherwise the view returns to sheet 0. Every later sheet whose
                        // SheetInfos entry is now null is hidden and its tab is reset to white.
                        winFpSpread.ActiveSheetIndex = 0;
                        for (int i = 1; i < winFpSpread.Sheets.Count; i++) {
                            try {
                                // An index past the end of SheetInfos throws inside this per-sheet
                                // try, so that sheet is skipped and the loop carries on with the
                                // next one.
                                if (WinSettings.ToKhaiInfo.SheetInfos[i] == null) {
                                    winFpSpread.Sheets[i].Visible = false;
                                    winFpSpread.TabStrip[i].BackColor = Color.White;
                                }
                            } catch (Exception) {

                            }
                        }
                    }
                    // For LoaiToKhai "B" with KieuKHBS "3", btnTongHopKHBS_Click is run after the
                    // delete, unless the deleted sheet was sheet 0, 01-KHBS or 01-1/KHBS.
                    if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3") {
                        if (selectedSheetName == "01-KHBS" || selectedSheetName == "01-1/KHBS" || selectedSheetIndex == 0) {

                        } else {
                            // isClickTongHopSNNC is cleared before the call and
                            // isDataChangedCallTHKhbs after it, so the call runs with the first
                            // flag off.
                            isClickTongHopSNNC = false;
                            btnTongHopKHBS_Click(sender, e);
                            isDataChangedCallTHKhbs = false;
                            isDataChanged = true;
                        }

                    }
                    // Set on every confirmed delete, including the path that has already called
                    // Close.
                    isDataChanged = true;
                } else {
                    return;
                }
            } catch (Exception ex) {
                // Failures here, including a non-boolean checkbox value in the guards, are only
                // logged, and no message is shown.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }


        /// <summary>
        /// Closes the form, first offering to save when isDataChanged is set, except for menu 57,
        /// which closes without asking. Yes saves with cmdSave_Click and closes, No discards and
        /// closes, and Cancel keeps the form open.
        /// </summary>
        private void cmdExit_Click(object sender, EventArgs e) {
            try {
                if (isDataChanged && !WinSettings.MenuID.Equals("57")) {
                    frmMessage mess = new frmMessage("0013", "6", "2", "Cảnh báo");
                    mess.ShowDialog();
                    if (mess.Yes) {
                        // Close runs after cmdSave_Click whatever that call did, and both flags
                        // are cleared before closing.
                        cmdSave_Click(sender, e);
                        isDataChanged = false;
                        isDataChangedCallTHKhbs = false;
                    } else {
                        if (mess.Cancel) {
                            // Cancel hides the prompt and returns before Close, so both flags stay
                            // set.
                            mess.Hide();
                            return;
                        } else {
                            // Choosing No clears both flags before Close, so the changes are
                            // dropped without saving.
                            isDataChanged = false;
                            isDataChangedCallTHKhbs = false;
                        }
                    }
                }
                Close();
            } catch (Exception ex) {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Decides validity from the tab colours, where any tab painted pink counts as an error,
        /// plus one extra SheetInfos test for LoaiToKhai "B". The result is stored in isDataValid
        /// and reported with a message.
        /// </summary>
        private void cmdKiemTra_Click(object sender, EventArgs e) {
            bool check = true;
            try {
                winFpSpread.SuspendLayout();
                // Validation is rerun only when the last check failed or the data has changed
                // since then; otherwise the colours from the previous run are read as they are.
                // isDataChanged is not cleared here, so after any edit every check reruns
                // validation.
                if (!this.isDataValid || this.isDataChanged) {
                    WinDoWorkEvent.WinDoWorkKiemTra(winFpSpread);
                    Validate_01_KHBS();
                }
                // Example: with three sheets where only tab 2 is pink, the loop stops at i = 2 and
                // check becomes false.
                for (int i = 0; i < winFpSpread.Sheets.Count; i++) {
                    if (winFpSpread.TabStrip[i].BackColor == System.Drawing.Color.Pink) {
                        check = false;
                        break;
                    }
                }
                // For LoaiToKhai "B" with a non-empty KieuKHBS, the second-to-last SheetInfos
                // entry must also report isValidData; with 5 entries that is index 3.
                if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS != "") {
                    if (!WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].isValidData) {
                        check = false;
                    }
                }
                if (check == false) {
                    // The error log is read whenever the check fails, before it is known whether
                    // the detailed view will be shown.
                    string resultError = HTKKFile.readLogErrorBigData();
                    this.isDataValid = false;
                    // The detailed form is used only when showErrorBigData() is true and the log
                    // text is not empty; otherwise the short message 0158 is shown.
                    if (showErrorBigData() && !HTKKFormater.isNullString(resultError)) {
                        frmMessageForm frm = new frmMessageForm("0158", "3", "Chi tiết lỗi", resultError);
                        frm.ShowDialog();
                    } else {
                        frmMessage frm1 = new frmMessage("0158", "3", "1", "Thông báo");
                        frm1.ShowDialog();
                    }
                } else {
                    // Setting isDataValid to true lets the next check skip revalidation, until
                    // isDataChanged is set again.
                    this.isDataValid = true;
                    frmMessage frm1 = new frmMessage("0157", "3", "1", "Thông báo");
                    frm1.ShowDialog();
                }
                winFpSpread.ResumeLayout();
            } catch (Exception ex) {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

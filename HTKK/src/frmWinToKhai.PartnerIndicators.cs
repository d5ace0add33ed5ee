/*
 * Fills the partner-indicator cells of one row on the last sheet of the declaration spread, using
 * other cells of the same row and choosing what to copy by an indicator type code. The method
 * first clears several target cells. It then takes the column H text and removes the account key
 * stored in AK10 when that text starts with it. Finally it copies or reformats values into the
 * target columns for types "1" to "4". Any exception is logged and swallowed, so cells written
 * before the failure keep their new values.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// The row_01_1_KHBS argument is a one-based row number, because every cell access
        /// subtracts 1. A loaiChiTieu other than "1" to "4" only performs the reset below.
        /// </summary>
        public void UpdateCtForDoiTac(string loaiChiTieu, int row_01_1_KHBS)
        {
            try
            {
                // ColumnLettersToIndex is treated as one-based, since each use below subtracts 1
                // to get the spread's zero-based column index.
                int colNameIndex = HTKKFile.ColumnLettersToIndex("B");
                int colTaxCodeIndex = HTKKFile.ColumnLettersToIndex("H");
                int colAi05Index = HTKKFile.ColumnLettersToIndex("BY");

                int colLoai_P_Index = HTKKFile.ColumnLettersToIndex("P");
                int colNo_R_index = HTKKFile.ColumnLettersToIndex("R");
                int colHhdv_Index = HTKKFile.ColumnLettersToIndex("V");
                int col21_Index = HTKKFile.ColumnLettersToIndex("Z");
                int col22_Index = HTKKFile.ColumnLettersToIndex("AD");
                int col23_Index = HTKKFile.ColumnLettersToIndex("AH");
                int colA11_Index = HTKKFile.ColumnLettersToIndex("CA");
                int colAi02_Index = HTKKFile.ColumnLettersToIndex("BR");
                int colAi02_1_Index = HTKKFile.ColumnLettersToIndex("BS");
                int colAi02_2_Index = HTKKFile.ColumnLettersToIndex("BT");
                int colF_Index = HTKKFile.ColumnLettersToIndex("G");
                int colAj05_Index = HTKKFile.ColumnLettersToIndex("BV");
                int colAj03_Index = HTKKFile.ColumnLettersToIndex("BX");
                int colAj06_Index = HTKKFile.ColumnLettersToIndex("BW");
                int colAi06_Index = HTKKFile.ColumnLettersToIndex("BD");
                int colAj08_Index = HTKKFile.ColumnLettersToIndex("BN");
                int colAj09_Index = HTKKFile.ColumnLettersToIndex("BO");
                int colAj07_Index = HTKKFile.ColumnLettersToIndex("BM");
                int colAk01_Index = HTKKFile.ColumnLettersToIndex("BE");
                int colAk02_Index = HTKKFile.ColumnLettersToIndex("BF");
                int colAk03_Index = HTKKFile.ColumnLettersToIndex("BG");
                int colAk04_Index = HTKKFile.ColumnLettersToIndex("BH");
                int colAk05_Index = HTKKFile.ColumnLettersToIndex("BI");
                int colAk06_Index = HTKKFile.ColumnLettersToIndex("BJ");
                int colAk08_Index = HTKKFile.ColumnLettersToIndex("BK");
                int colAk10_Index = HTKKFile.ColumnLettersToIndex("BL");

                // Always works on the last sheet, found by counting the sheet infos, so that count
                // must match the spread's sheet order.
                int idx = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                SheetView spreadCurrentSheet = this.winFpSpread.Sheets[idx];

                //Reset
                spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk01_Index - 1].Value = ""; // AK01
                // AK03, AK04 and AK10 are not cleared here; only the type branches below overwrite
                // them.
                spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk02_Index - 1].Value = ""; // AK02
                spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk05_Index - 1].Value = ""; // AK05
                spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk06_Index - 1].Value = ""; // AK06
                spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk08_Index - 1].Value = ""; // AK08

                string name = spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colTaxCodeIndex - 1].Text.Trim().Trim();
                // The account key is read before any branch runs, so types "1" and "3" write back
                // the trimmed old AK10 value, and type "4" builds a new key from it.
                object accountObj = spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk10_Index - 1].Value; //AK10
                var account = accountObj == null ? "" : accountObj.ToString().Trim();

                // When the column H text starts with the account key and the " - " separator, this
                // strips both. For example, account "ABC" and text "ABC - 0101" give start 6 and
                // length 10 - 6 = 4, so "0101".
                if (account != null && !string.IsNullOrEmpty(account) && name.StartsWith(account + " - "))
                    name = name.Substring(account.Length + " - ".Length,
                        name.Length - (" - ".Length + account.Length));

                // For type "1", the BY value and the stripped H text go to AK01 and AK02. AK03
                // gets the trimmed BX text, and that text plus " - " is passed with the P text to
                // ReplaceFromStart to produce AK04.
                if (loaiChiTieu == "1")
                {
                    spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk01_Index - 1].Value = spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAi05Index - 1].Value; // AI05 -> AK01
                    spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk02_Index - 1].Value = name; // Mã số thuế -> AK02
                    var loai_P = spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAj03_Index - 1].Text.Trim();    // AJ03
                    spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk03_Index - 1].Value = loai_P;              // AK03
                    var taxcode = spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colLoai_P_Index - 1].Text.Trim(); // P
                    spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk04_Index - 1].Value = GeneralFunctions.ReplaceFromStart(taxcode, loai_P + " - "); // -> AK04
                    spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk10_Index - 1].Value = account;                         //AK10
                }

                // For type "2", the raw cell values are copied rather than trimmed text. AK04
                // receives column H without the account prefix removed, and AK10 is left
                // unchanged, while AK01 and AK02 stay empty from the reset.
                if (loaiChiTieu == "2")
                {
                    spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk03_Index - 1].Value = spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAj03_Index - 1].Value; // AJ03 -> AK03
                    spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk04_Index - 1].Value = spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colTaxCodeIndex - 1].Value; // MST -> AK04
                }

                // Type "3" matches type "1" except that the BY value and the stripped H text land
                // in AK05 and AK06, leaving AK01 and AK02 empty.
                if (loaiChiTieu == "3")
                {
                    spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk05_Index - 1].Value = spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAi05Index - 1].Value; // AI05 -> AK05
                    spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk06_Index - 1].Value = name; // Mã số thuế -> AK06
                    var loai_P = spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAj03_Index - 1].Text.Trim();    // AJ03
                    spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk03_Index - 1].Value = loai_P;              // AK03
                    var taxcode = spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colLoai_P_Index - 1].Text.Trim(); // P
                    spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk04_Index - 1].Value = GeneralFunctions.ReplaceFromStart(taxcode, loai_P + " - "); // -> AK04
                    spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk10_Index - 1].Value = account;                         //AK10
                }

                // Type "4" fills AK03 and AK04 as types "1" and "3" do, but does not set the name
                // or BY target cells.
                if (loaiChiTieu == "4")
                {
                    var loai_P = spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAj03_Index - 1].Text.Trim();    // AJ03
                    spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk03_Index - 1].Value = loai_P;              // AK03
                    var taxcode = spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colLoai_P_Index - 1].Text.Trim(); // P
                    spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk04_Index - 1].Value = GeneralFunctions.ReplaceFromStart(taxcode, loai_P + " - "); // -> AK04
                    // The new AK10 key is built by FormatKey2 from the old account key and the
                    // stripped name, with " - " as the separator.
                    spreadCurrentSheet.Cells[row_01_1_KHBS - 1, colAk10_Index - 1].Value = GeneralFunctions.FormatKey2(account, name, " - "); //AK10
                }


            }
            catch (Exception ex)
            {
                // Only the method name and the exception are logged. The caller gets no signal,
                // and earlier cell writes are not rolled back.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

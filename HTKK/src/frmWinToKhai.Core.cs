using System;
using System.Reflection;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public partial class frmWinToKhai
    {
        /// <summary>
        /// A change on the 01-1/KHBS sheet (0-based column and row, as CellChange_Event_01_KHBS
        /// takes them): the supplementary totals are due again, and a change of a row's kind
        /// (column BN) re-applies which cells of the row are open.
        /// </summary>
        public void CellChange_Event_01_1_KHBS(int iCol, int iRow)
        {
            try
            {
                isDataChangedCallTHKhbs = true;
                if (iCol == HTKKFile.ColumnLettersToIndex("BN") - 1)
                    LockUnlock_01_1_KHBS();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

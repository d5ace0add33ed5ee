/*
 * Checks whether an entered period, given as from and to date strings in an HTKKPeriodInfo,
 * overlaps a period encoded in the names of XML files stored in the current header's mst folder.
 * Both methods list that folder and keep names that start with the given prefix and are longer
 * than 31 characters. They split each name on underscores and compare its from and to dates with
 * the entered ones through the signs of DateUtils.GetSoNgay results. CheckKyKKTrungNgay also
 * requires the first segment to equal periodInfo.Nam. CheckKyKKTrungNgay1 extends the prefix with
 * the office code and ignores the year.
 */
using System;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        /// <summary>
        /// Kiểm tra ký KKT bị trùng ngày không
        /// </summary>
        private bool CheckKyKKTrungNgay(string sDataFile, HTKKPeriodInfo periodInfo)
        {
            // Stays false unless a file sets it. The loop breaks on the first file that decides
            // the answer, so later files are never examined.
            bool isDuplicate = false;
            try
            {
                // The entered dates are kept as strings here and are parsed again for every
                // candidate file inside the loop.
                string sTuNgay = periodInfo.TuNgay;
                string sDenNgay = periodInfo.DenNgay;
                // In this method, only files whose first name segment equals this value can
                // produce a true result.
                string year = periodInfo.Nam;
                string sFromDate = "", sToDate = "";
                DateTime dFromDate, dToDate, tuNgay, denNgay;
                int isCheckFromDate = 0;
                int isCheckToDate = 0;

                // The folder is per taxpayer code from WinSettings. If GetFiles throws, the catch
                // below returns false.
                string sDataFolder = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                string[] files = System.IO.Directory.GetFiles(sDataFolder, "*.xml");

                string[] arrFile;
                string filename = "", sFileDate = "";
                for (int i = 0; i < files.Length; i++)
                {
                    // Strips the directory so the prefix and length tests apply to the bare file
                    // name.
                    filename = files[i].Substring(files[i].LastIndexOf('\\') + 1);

                    // Names of 31 characters or fewer are skipped without being parsed.
                    if (filename.Length > 31)
                    {
                        if (filename.IndexOf(sDataFile) == 0)
                        {
                            // Removes the prefix and its trailing underscore, then splits the
                            // rest. A remainder of the form Y_F_T_rest gives segments read here as
                            // year, from date and to date, and any further segments are ignored.
                            arrFile = filename.Replace(sDataFile + "_", "").Split('_');

                            if (arrFile != null && arrFile.Length > 2)
                            {
                                sFileDate = arrFile[0];
                                sFromDate = arrFile[1];
                                sToDate = arrFile[2];

                                // File tokens and entered strings all pass through
                                // FormatStringToDate and the same dd/MM/yyyy pattern, so both
                                // sides are compared on the same footing.
                                dToDate = ConvertHelpers.ConvertToDateTime(HTKKFormater.FormatStringToDate(sToDate), "dd/MM/yyyy"); 
                                dFromDate = ConvertHelpers.ConvertToDateTime(HTKKFormater.FormatStringToDate(sFromDate), "dd/MM/yyyy"); 
                                tuNgay = ConvertHelpers.ConvertToDateTime(HTKKFormater.FormatStringToDate(sTuNgay), "dd/MM/yyyy"); 
                                denNgay = ConvertHelpers.ConvertToDateTime(HTKKFormater.FormatStringToDate(sDenNgay), "dd/MM/yyyy"); 

                                // The first gap runs from the entered start to the file start, and
                                // the second from the file end to the entered end. Their argument
                                // orders are opposite, so matching signs mean the same thing
                                // whichever way GetSoNgay subtracts.
                                isCheckFromDate = DateUtils.GetSoNgay(tuNgay, dFromDate);
                                isCheckToDate = DateUtils.GetSoNgay(dToDate, denNgay);

                                // Dividing a nonzero value by its absolute value reduces it to -1
                                // or 1. Only the direction of each gap is kept, and the product
                                // below cannot overflow.
                                if (isCheckFromDate != 0)
                                {
                                    isCheckFromDate = isCheckFromDate / Math.Abs(isCheckFromDate);
                                }
                                if (isCheckToDate != 0)
                                {
                                    isCheckToDate = isCheckToDate / Math.Abs(isCheckToDate);
                                }

                                // Từ ngày file: = Từ ngày nhập => Trùng
                                // Từ ngày file: < Từ ngày nhập < đến ngày file => Trùng
                                // Từ ngày nhập < Từ ngày file: <= Đến ngày nhập => Trùng

                                if (isCheckFromDate == 0 && isCheckToDate == 0 && sFileDate.Equals(year))
                                {
                                    // Both gaps are zero when the file covers exactly the entered
                                    // period in the same year. The scan stops here with false,
                                    // even if a later file would overlap.
                                    isDuplicate = false;
                                    break;
                                }

                                // The same nonzero sign on both gaps means one period strictly
                                // contains the other. Either the file starts after the entered
                                // start and ends before the entered end, or the reverse.
                                if (isCheckFromDate * isCheckToDate > 0 && sFileDate.Equals(year))
                                {
                                    isDuplicate = true;
                                    break;
                                }
                                else
                                {
                                    // Both gaps now start from the entered start date. Opposite
                                    // signs or a zero mean that date lies on or between the file's
                                    // from and to dates.
                                    isCheckFromDate = DateUtils.GetSoNgay(tuNgay, dFromDate);
                                    isCheckToDate = DateUtils.GetSoNgay(tuNgay, dToDate);

                                    if (isCheckFromDate != 0)
                                    {
                                        isCheckFromDate = isCheckFromDate / Math.Abs(isCheckFromDate);
                                    }
                                    if (isCheckToDate != 0)
                                    {
                                        isCheckToDate = isCheckToDate / Math.Abs(isCheckToDate);
                                    }

                                    // Worked case: an entered period of 01/03 to 31/03 against a
                                    // file of 15/03 to 15/04 fails the containment test. The
                                    // entered start precedes both file dates, so the signs match
                                    // and control moves on to the end-date check.
                                    if (isCheckFromDate * isCheckToDate <= 0 && sFileDate.Equals(year))
                                    {
                                        isDuplicate = true;
                                        break;
                                    }
                                    else
                                    {
                                        // Applies the same test to the entered end date. In the
                                        // example, 31/03 lies after 15/03 and before 15/04, so the
                                        // signs differ and the method returns true.
                                        isCheckFromDate = DateUtils.GetSoNgay(denNgay, dFromDate);
                                        isCheckToDate = DateUtils.GetSoNgay(denNgay, dToDate);

                                        if (isCheckFromDate != 0)
                                        {
                                            isCheckFromDate = isCheckFromDate / Math.Abs(isCheckFromDate);
                                        }
                                        if (isCheckToDate != 0)
                                        {
                                            isCheckToDate = isCheckToDate / Math.Abs(isCheckToDate);
                                        }

                                        // If no test fires, the loop continues with the next file.
                                        // Files of another year can reach this point but never set
                                        // the result.
                                        if (isCheckFromDate * isCheckToDate <= 0 && sFileDate.Equals(year))
                                        {
                                            isDuplicate = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Logs the error under the current method name and forces the result to false, so
                // a failure reads as no overlap.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                isDuplicate = false;
            }
            // Returns false when no file matched, when the first deciding file was an exact match,
            // or after an error.
            return isDuplicate;
        }


        /// <summary>
        /// Kiểm tra ký KKT bị trùng ngày không
        /// </summary>
        private bool CheckKyKKTrungNgay1(string sDataFile, HTKKPeriodInfo periodInfo)
        {
            bool isDuplicate = false;
            try
            {
                string sTuNgay = periodInfo.TuNgay;
                string sDenNgay = periodInfo.DenNgay;
                string sFromDate = "", sToDate = "";
                DateTime dFromDate, dToDate, tuNgay, denNgay;
                int isCheckFromDate = 0;
                int isCheckToDate = 0;

                string sDataFolder = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                // Appends the office code to the prefix when one is set, so only files tagged with
                // that code match. With no code, the bare prefix also matches tagged files, whose
                // code then sits among the leading segments.
                sDataFile += !string.IsNullOrEmpty(periodInfo.maCQTQuanLy) ? "_CQTQL" + periodInfo.maCQTQuanLy : "";
                string[] files = System.IO.Directory.GetFiles(sDataFolder, "*.xml");

                string[] arrFile;
                string filename = "";
                for (int i = 0; i < files.Length; i++)
                {
                    filename = files[i].Substring(files[i].LastIndexOf('\\') + 1);

                    if (filename.Length > 31)
                    {
                        if (filename.IndexOf(sDataFile) == 0)
                        {
                            arrFile = filename.Replace(sDataFile + "_", "").Split('_');

                            if (arrFile != null && arrFile.Length > 2)
                            {
                                // Dates are counted from the end, so any number of leading
                                // segments is tolerated. The last segment is skipped, and the
                                // third-from-last and second-from-last segments are read as the
                                // from and to dates.
                                sFromDate = arrFile[arrFile.Length - 3];
                                sToDate = arrFile[arrFile.Length - 2];

                                dToDate = ConvertHelpers.ConvertToDateTime(HTKKFormater.FormatStringToDate(sToDate), "dd/MM/yyyy");
                                dFromDate = ConvertHelpers.ConvertToDateTime(HTKKFormater.FormatStringToDate(sFromDate), "dd/MM/yyyy");
                                tuNgay = ConvertHelpers.ConvertToDateTime(HTKKFormater.FormatStringToDate(sTuNgay), "dd/MM/yyyy");
                                denNgay = ConvertHelpers.ConvertToDateTime(HTKKFormater.FormatStringToDate(sDenNgay), "dd/MM/yyyy");

                                // Uses the same sign logic as CheckKyKKTrungNgay, without the year
                                // condition.
                                isCheckFromDate = DateUtils.GetSoNgay(tuNgay, dFromDate);
                                isCheckToDate = DateUtils.GetSoNgay(dToDate, denNgay);

                                if (isCheckFromDate != 0)
                                {
                                    isCheckFromDate = isCheckFromDate / Math.Abs(isCheckFromDate);
                                }
                                if (isCheckToDate != 0)
                                {
                                    isCheckToDate = isCheckToDate / Math.Abs(isCheckToDate);
                                }

                                // Từ ngày file: = Từ ngày nhập => Trùng
                                // Từ ngày file: < Từ ngày nhập < đến ngày file => Trùng
                                // Từ ngày nhập < Từ ngày file: <= Đến ngày nhập => Trùng

                                if (isCheckFromDate == 0 && isCheckToDate == 0)
                                {
                                    // An exact match with the entered period stops the scan with
                                    // false.
                                    isDuplicate = false;
                                    break;
                                }
                                
                                // Gaps with the same sign mean containment in either direction,
                                // which returns true.
                                if (isCheckFromDate * isCheckToDate > 0)
                                {
                                    isDuplicate = true;
                                    break;
                                }
                                else
                                {
                                    // Checks whether the entered start lies on or between the
                                    // file's dates. The next branch checks the entered end the
                                    // same way, and either case returns true.
                                    isCheckFromDate = DateUtils.GetSoNgay(tuNgay, dFromDate);
                                    isCheckToDate = DateUtils.GetSoNgay(tuNgay, dToDate);

                                    if (isCheckFromDate != 0)
                                    {
                                        isCheckFromDate = isCheckFromDate / Math.Abs(isCheckFromDate);
                                    }
                                    if (isCheckToDate != 0)
                                    {
                                        isCheckToDate = isCheckToDate / Math.Abs(isCheckToDate);
                                    }

                                    if (isCheckFromDate * isCheckToDate <= 0)
                                    {
                                        isDuplicate = true;
                                        break;
                                    }
                                    else
                                    {
                                        isCheckFromDate = DateUtils.GetSoNgay(denNgay, dFromDate);
                                        isCheckToDate = DateUtils.GetSoNgay(denNgay, dToDate);

                                        if (isCheckFromDate != 0)
                                        {
                                            isCheckFromDate = isCheckFromDate / Math.Abs(isCheckFromDate);
                                        }
                                        if (isCheckToDate != 0)
                                        {
                                            isCheckToDate = isCheckToDate / Math.Abs(isCheckToDate);
                                        }

                                        // When neither endpoint falls inside and there is no
                                        // containment, the two periods are disjoint and the next
                                        // file is tried.
                                        if (isCheckFromDate * isCheckToDate <= 0)
                                        {
                                            isDuplicate = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Errors are logged and reported as no overlap.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                isDuplicate = false;
            }
            return isDuplicate;
        }
    }
}

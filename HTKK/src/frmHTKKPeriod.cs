/*
 * Runs when the period-selection form loads. It first upgrades and repairs the declaration data
 * files on disk through a long, fixed sequence of WinFnProcess calls, including item lists read
 * from ConvertVersion.xml and ReplaceDataFile.xml. It then shapes the form for the declaration
 * kind held in strKieuKy: each SetLayout method toggles panel groups through the ShowDetail
 * helpers and may adjust controls for particular menuID values. The chosen layout decides whether
 * the appendix panel is visible, and only in that case does Load call LoadPhuLucSpread to fill the
 * appendix grid. Any exception outside the two inner try blocks is caught at the end of Load and
 * logged, which skips every step after it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Management;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        /// <summary>
        /// Order matters here: all data-file conversions finish before WinSettings.KieuKy is set
        /// and the layout is built, and the appendix grid is loaded only after the layout has
        /// decided whether its panel is visible.
        /// </summary>
        private void frmHTKKPeriod_Load(object sender, EventArgs e)
        {
            try
            {
                // The rename step runs only for menu T6; every other fix and conversion below runs
                // on each load regardless of menu.
                if (WinSettings.MenuID == "T6")
                {
                    WinFnProcess.RenameDatafileIfError();
                }

                // These fixes run one after another with fixed form codes; no result is checked
                // here, so an exception from any of them lands in the outer catch and skips the
                // conversions and layout that follow.
                WinFnProcess.Createa_PL_KHBS();

                WinFnProcess.FixDatafileConfig_03_3C_TNDN_TT80();

                WinFnProcess.FixFileNameKHBS_01_GTGT_TT80();

                WinFnProcess.FixFileNameKHBS_02_TTDB_TT80();

                // Four forms go through the month-to-date variant and two through the year-to-date
                // variant, all with the same second argument.
                WinFnProcess.FixFileNameThangToiNgay("02_PBVMT_TT80", "251");
                WinFnProcess.FixFileNameThangToiNgay("02_PH_TT80", "251");
                WinFnProcess.FixFileNameThangToiNgay("02_TAIN_TT80", "251");
                WinFnProcess.FixFileNameThangToiNgay("02_1_TAIN_TT80", "251");
                WinFnProcess.FixFileNameNamToiNgay("04_TNDN_TT80", "251");
                WinFnProcess.FixFileNameNamToiNgay("04_2_MGT_TNDN_TT80", "251");

                // The third argument is one comma-joined string of cell ids, passed as a single
                // value rather than a list.
                WinFnProcess.RemoveCellById("04_TNDN_TT80", "251", "AI_21,AJ_21,S_27,CR_27");

                WinFnProcess.FixFileDauKhiLoaiTien();
                // Both paths are slash-separated element paths under the same TTDuAnDauTu node of
                // the 02_GTGT data file.
                WinFnProcess.FixPathStatic("02_GTGT", "241", "HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/TTDuAnDauTu/diaChiThucHienDuAn", "HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/TTDuAnDauTu/soNha");

                WinFnProcess.ConvertCatalogue_BVMT_CF();

                // The form list is one string with names joined by '~'. The same list minus
                // KHBS_03_TNDN is reused further down for the KHBS pass, where KHBS_03_TNDN gets
                // its own call with a different target.
                string strVersionOld = "03_TNDN~03_1A_TNDN~03_1B_TNDN~03_1C_TNDN~03_2A_TNDN~03_2B_TNDN~03_3A_TNDN~03_3B_TNDN~03_3C_TNDN~03_4_TNDN~03_5_TNDN~03_6_TNDN~03_7_TNDN~03_8_TNDN~03_9_TD_TNDN~03_02_TNDN~03_01_ND20_TNDN~03_02_ND20_TNDN~03_03_ND20_TNDN~03_04_ND20_TNDN~KHBS_03_TNDN";
                string strVersionXmlNew = "231";
                string strVersionAppOld = "239";
                // Every ConverData... call in this method takes the same three strings: the
                // '~'-joined form list, the new XML version and an application version; only their
                // values change from call to call.
                WinFnProcess.ConverDataVersion(strVersionOld, strVersionXmlNew, strVersionAppOld);

                // Chuyển dữ liệu từ version XML cũ sang version XML mới
                try
                {
                    // ConvertVersion.xml is read from the INTERFACE_INI folder. When it is absent,
                    // the whole data-driven conversion is skipped without a log entry.
                    string szFileName = HTKKConfig.INTERFACE_INI + "\\ConvertVersion.xml";
                    XmlDocument doc = new XmlDocument();
                    if (File.Exists(szFileName))
                    {
                        doc.Load(szFileName);
                        XmlNodeList nodeList = doc.GetElementsByTagName("Item");

                        // Each Item element becomes one ConverDataVersionCommon call, in document
                        // order. DataFileName, VersionXmlOld, VersionXmlNew and ConvertType are
                        // required: a missing one makes .Value throw on null, and a non-numeric
                        // InsertSection, Restart or VersionApp makes Convert.ToInt32 throw. Either
                        // way the inner catch logs it, the remaining items are not processed, and
                        // Load itself continues.
                        foreach (XmlNode node in nodeList)
                        {
                            string DataFileName = node.Attributes["DataFileName"].Value;
                            string VersionXmlOld = node.Attributes["VersionXmlOld"].Value;
                            string VersionXmlNew = node.Attributes["VersionXmlNew"].Value;
                            string ConvertType = node.Attributes["ConvertType"].Value;

                            // Optional attributes fall back to defaults: empty strings for both
                            // KHBS versions and Prefix, -1 for InsertSection and VersionApp, and 0
                            // for Restart.
                            string VersionXmlKHBSOld = node.Attributes["VersionXmlKHBSOld"] != null
                                ? node.Attributes["VersionXmlKHBSOld"].Value
                                : "";
                            string VersionXmlKHBSNew = node.Attributes["VersionXmlKHBSNew"] != null
                                ? node.Attributes["VersionXmlKHBSNew"].Value
                                : "";

                            int InsertSection = node.Attributes["InsertSection"] != null
                                ? Convert.ToInt32(node.Attributes["InsertSection"].Value)
                                : -1;

                            int Restart = node.Attributes["Restart"] != null
                                ? Convert.ToInt32(node.Attributes["Restart"].Value)
                                : 0;

                            int VersionApp = node.Attributes["VersionApp"] != null
                                ? Convert.ToInt32(node.Attributes["VersionApp"].Value)
                                : -1;

                            // NoRemoveAfterBK is true only for the exact text "1"; "true", "01" or
                            // a missing attribute all give false.
                            bool NoRemoveAfterBK = node.Attributes["NoRemoveAfterBK"] != null
                                && node.Attributes["NoRemoveAfterBK"].Value == "1";

                            string Prefix = node.Attributes["Prefix"] != null
                                ? node.Attributes["Prefix"].Value
                                : "";

                            WinFnProcess.ConverDataVersionCommon(DataFileName
                                , VersionXmlOld
                                , VersionXmlNew
                                , ConvertType
                                , InsertSection
                                , Restart
                                , VersionXmlKHBSOld
                                , VersionXmlKHBSNew
                                , VersionApp
                                , NoRemoveAfterBK
                                , Prefix);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logging here, instead of letting the exception reach the outer catch, keeps
                    // the hard-coded conversions below running after a bad ConvertVersion.xml.
                    HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                }

                // Sửa lỗi stt chỉ tiêu khi convert từ version cũ sang version mới
                WinFnProcess.FixStt("01_9_MGT_GTGT_TT80", "268", "pathStt", 0);
                WinFnProcess.FixStt("01_4_CNKD_TT40", "268", "pathStt", 0);

                int indexNeedChange = 518;

                WinFnProcess.FixStt("04_2_MGT_GTGT_TT80", "268", "pathStt", indexNeedChange);
                WinFnProcess.FixStt("01_4_TTS_TT40", "268", "pathStt", indexNeedChange);
                WinFnProcess.FixStt("01_8_MGT_GTGT_TT80", "268", "pathStt", indexNeedChange);
                WinFnProcess.FixStt("04_1_MGT_GTGT_TT80", "268", "pathStt", indexNeedChange);

                WinFnProcess.FixStt("01_3_CNKD_TT40", "268", "pathStt", indexNeedChange);
                WinFnProcess.FixStt("01_3_TTS_TT40", "268", "pathStt", indexNeedChange);

                strVersionOld = "03_TNDN~03_1A_TNDN~03_1B_TNDN~03_1C_TNDN~03_2A_TNDN~03_2B_TNDN~03_3A_TNDN~03_3B_TNDN~03_3C_TNDN~03_4_TNDN~03_5_TNDN~03_6_TNDN~03_7_TNDN~03_8_TNDN~03_9_TD_TNDN~03_02_TNDN~03_01_ND20_TNDN~03_02_ND20_TNDN~03_03_ND20_TNDN~03_04_ND20_TNDN";

                strVersionXmlNew = "231";
                strVersionAppOld = "239";
                // This KHBS pass uses the same target and application version as the first
                // ConverDataVersion call in Load, but without KHBS_03_TNDN, which is converted
                // next to a different target.
                WinFnProcess.ConverDataVersionKHBS(strVersionOld, strVersionXmlNew, strVersionAppOld);

                strVersionOld = "KHBS_03_TNDN";
                strVersionXmlNew = "228";
                strVersionAppOld = "239";
                WinFnProcess.ConverDataVersionKHBS(strVersionOld, strVersionXmlNew, strVersionAppOld);

                strVersionOld = "01_LPMB_TT80";
                strVersionXmlNew = "272";
                strVersionAppOld = "272";
                // 01_LPMB_TT80 has its own converter, called with target and application version
                // both "272".
                WinFnProcess.ConverData01LPMB_TT80(strVersionOld, strVersionXmlNew, strVersionAppOld);

                // Loại mẫu 02/TNDN
                // TH 1 : Loại tờ khai 02/TNDN
                strVersionOld = "02_TNDN~KHBS_02_TNDN"; // 2 file có kiểu dữ liệu giống nhau
                // For 02_TNDN the stage targeting 207 runs before the stage targeting 239 with
                // application version 250. In each stage the declaration files and the KHBS file
                // get separate KHBS calls: 207 and 214 in the first stage, then 239 and 239.
                strVersionXmlNew = "207";
                strVersionAppOld = "239";
                WinFnProcess.ConverDataVersion(strVersionOld, strVersionXmlNew, strVersionAppOld);

                strVersionOld = "02_TNDN"; // file tờ khai version cũ
                strVersionXmlNew = "207";
                strVersionAppOld = "239";
                WinFnProcess.ConverDataVersionKHBS(strVersionOld, strVersionXmlNew, strVersionAppOld);

                strVersionOld = "KHBS_02_TNDN"; // file KHBS tờ khai version cũ
                strVersionXmlNew = "214";
                strVersionAppOld = "239";
                WinFnProcess.ConverDataVersionKHBS(strVersionOld, strVersionXmlNew, strVersionAppOld);

                // TH 2 : có loại tờ khai 02-1 MGT
                strVersionOld = "02_TNDN"
                    + "~" + "02_1_MGT_TNDN"
                    + "~" + "KHBS_02_TNDN"; // 3 file có kiểu dữ liệu giống nhau
                strVersionXmlNew = "239";
                strVersionAppOld = "250";
                WinFnProcess.ConverDataVersion(strVersionOld, strVersionXmlNew, strVersionAppOld);

                strVersionOld = "02_TNDN"
                + "~" + "02_1_MGT_TNDN"; // 2 file tờ khai cũ
                strVersionXmlNew = "239";
                strVersionAppOld = "250";
                WinFnProcess.ConverDataVersionKHBS(strVersionOld, strVersionXmlNew, strVersionAppOld);

                strVersionOld = "KHBS_02_TNDN"; // file KHBS tờ khai version cũ
                strVersionXmlNew = "239";
                strVersionAppOld = "250";
                WinFnProcess.ConverDataVersionKHBS(strVersionOld, strVersionXmlNew, strVersionAppOld);

                // Loại mẫu 04/TNDN
                // TH 1 : Loại tờ khai 04/TNDN
                strVersionOld = "04_TNDN~KHBS_04_TNDN"; // 2 file có kiểu dữ liệu giống nhau
                // 04_TNDN follows the same two-stage pattern as 02_TNDN, except that each stage's
                // KHBS call takes the combined list including KHBS_04_TNDN instead of a separate
                // call for the KHBS file.
                strVersionXmlNew = "208";
                strVersionAppOld = "239";
                WinFnProcess.ConverDataVersion(strVersionOld, strVersionXmlNew, strVersionAppOld);

                strVersionOld = "04_TNDN~KHBS_04_TNDN";
                strVersionXmlNew = "208";
                strVersionAppOld = "239";
                WinFnProcess.ConverDataVersionKHBS(strVersionOld, strVersionXmlNew, strVersionAppOld);

                // TH 2 : có loại tờ khai 04-1 MGT
                strVersionOld = "04_TNDN"
                    + "~" + "04_1_MGT_TNDN"
                    + "~" + "KHBS_04_TNDN"; // 3 file có kiểu dữ liệu giống nhau
                strVersionXmlNew = "239";
                strVersionAppOld = "250";
                WinFnProcess.ConverDataVersion(strVersionOld, strVersionXmlNew, strVersionAppOld);

                strVersionOld = "04_TNDN"
                    + "~" + "04_1_MGT_TNDN"
                    + "~" + "KHBS_04_TNDN"; // 3 file tờ khai cũ
                strVersionXmlNew = "239";
                strVersionAppOld = "250";
                WinFnProcess.ConverDataVersionKHBS(strVersionOld, strVersionXmlNew, strVersionAppOld);

                // Loại mẫu 01/GTGT: 01/5, 01/6, 01/7, 01/1, 01/2
                strVersionOld = "01_5_GTGT~01_6_GTGT~01_7_GTGT~01_1_TD_GTGT~01_2_TD_GTGT";
                // These five forms go through the data pass and the KHBS pass with the same list
                // and versions, back to back.
                strVersionXmlNew = "212";
                strVersionAppOld = "240";
                WinFnProcess.ConverDataVersion(strVersionOld, strVersionXmlNew, strVersionAppOld);
                WinFnProcess.ConverDataVersionKHBS(strVersionOld, strVersionXmlNew, strVersionAppOld);

                // Loại tờ khai 01/GTGT
                strVersionOld = "01_GTGT";
                strVersionXmlNew = "212";
                strVersionAppOld = "240";
                // 01_GTGT, 02_GTGT and 04_GTGT each use a dedicated converter for the main file.
                // Their KHBS files go through ConverDataVersionKHBS with a separate target: 228
                // for 01 and 204 for 02 and 04.
                WinFnProcess.ConverDataVersion01GTGT(strVersionOld, strVersionXmlNew, strVersionAppOld);

                strVersionOld = "KHBS_01_GTGT";
                strVersionXmlNew = "228";
                strVersionAppOld = "240";
                WinFnProcess.ConverDataVersionKHBS(strVersionOld, strVersionXmlNew, strVersionAppOld);

                // Loại mẫu 02/GTGT
                strVersionOld = "02_GTGT";
                strVersionXmlNew = "212";
                strVersionAppOld = "241";
                WinFnProcess.ConverDataVersion02GTGT(strVersionOld, strVersionXmlNew, strVersionAppOld);

                strVersionOld = "KHBS_02_GTGT";
                strVersionXmlNew = "204";
                strVersionAppOld = "241";
                WinFnProcess.ConverDataVersionKHBS(strVersionOld, strVersionXmlNew, strVersionAppOld);

                // Loại mẫu 04/GTGT
                strVersionOld = "04_GTGT";
                strVersionXmlNew = "212";
                strVersionAppOld = "241";
                WinFnProcess.ConverDataVersion04GTGT(strVersionOld, strVersionXmlNew, strVersionAppOld);

                strVersionOld = "KHBS_04_GTGT";
                strVersionXmlNew = "204";
                strVersionAppOld = "241";
                WinFnProcess.ConverDataVersionKHBS(strVersionOld, strVersionXmlNew, strVersionAppOld);

                // Chuyển file 01/DNHT
                strVersionOld = "01_DNHT";
                strVersionXmlNew = "222";
                strVersionAppOld = "244";
                // 01_DNHT has only a dedicated converter call; no KHBS pass follows it.
                WinFnProcess.ConverDataVersion01DNHT(strVersionOld, strVersionXmlNew, strVersionAppOld);

                // Loại mẫu 05/QTT: 05, 05/2, 05/3, 05/1
                strVersionOld = "05_QTT_TNCN~05_2_QTT_TNCN~05_3_QTT_TNCN";
                strVersionXmlNew = "216";
                strVersionAppOld = "242";
                // 05, 05/2 and 05/3 share the generic data and KHBS passes, whereas 05/1 in the
                // next step gets its own converter with the same versions.
                WinFnProcess.ConverDataVersion(strVersionOld, strVersionXmlNew, strVersionAppOld);
                WinFnProcess.ConverDataVersionKHBS(strVersionOld, strVersionXmlNew, strVersionAppOld); // convert file KHBS 05, 05/2, 05/3

                // Tờ khai 05/1
                strVersionOld = "05_1_QTT_TNCN";
                strVersionXmlNew = "216";
                strVersionAppOld = "242";
                WinFnProcess.ConverDataVersion05_1_QTT(strVersionOld, strVersionXmlNew, strVersionAppOld);

                // Loại mẫu 200/HN - 200_01_CDKT_HN, 200_02_SXKD_HN, 200_03_LCTTTT_HN, 200_04_LCTTGT_HN
                strVersionOld = "200_01_CDKT_HN";
                strVersionXmlNew = "226";
                strVersionAppOld = "243";
                // Two of the four 200/HN reports have dedicated converters; the other two share
                // one generic call. All four use target 226 and application version 243.
                WinFnProcess.ConverDataVersion200_HN_CDKT(strVersionOld, strVersionXmlNew, strVersionAppOld);

                strVersionOld = "200_02_SXKD_HN";
                strVersionXmlNew = "226";
                strVersionAppOld = "243";
                WinFnProcess.ConverDataVersion200_HN_HDSXKD(strVersionOld, strVersionXmlNew, strVersionAppOld);

                strVersionOld = "200_03_LCTTTT_HN~200_04_LCTTGT_HN";
                strVersionXmlNew = "226";
                strVersionAppOld = "243";
                WinFnProcess.ConverDataVersion(strVersionOld, strVersionXmlNew, strVersionAppOld);

                // Convert từ file XML mẫu 03/TNDN sang mẫu mới
                strVersionOld = "03_TNDN~03_1A_TNDN~03_1B_TNDN~03_1C_TNDN~"
                                + "03_2A_TNDN~03_2B_TNDN~"
                                + "03_3A_TNDN~03_3B_TNDN~03_3C_TNDN~03_4_TNDN~"
                                + "03_5_TNDN~03_6_TNDN~03_7_TNDN~03_8_TNDN~"
                                + "03_9_TD_TNDN~03_02_TNDN~"
                                + "03_01_ND20_TNDN~03_02_ND20_TNDN~03_03_ND20_TNDN~03_04_ND20_TNDN"
                                + "~03_01_ND132_TNDN~03_02_ND132_TNDN~03_03_ND132_TNDN~03_04_ND132_TNDN~03_1_MGT_TNDN"
                                 + "~KHBS_03_TNDN";
                strVersionXmlNew = "239";
                strVersionAppOld = "245";
                // This list extends the earlier 03/TNDN list with the ND132 forms and
                // 03_1_MGT_TNDN. As before, KHBS_03_TNDN is in the data pass but left out of the
                // KHBS pass that follows.
                WinFnProcess.ConverDataVersion(strVersionOld, strVersionXmlNew, strVersionAppOld);

                strVersionOld = "03_TNDN~03_1A_TNDN~03_1B_TNDN~03_1C_TNDN~"
                                + "03_2A_TNDN~03_2B_TNDN~"
                                + "03_3A_TNDN~03_3B_TNDN~03_3C_TNDN~03_4_TNDN~"
                                + "03_5_TNDN~03_6_TNDN~03_7_TNDN~03_8_TNDN~"
                                + "03_9_TD_TNDN~03_02_TNDN~"
                                + "03_01_ND20_TNDN~03_02_ND20_TNDN~03_03_ND20_TNDN~03_04_ND20_TNDN"
                                + "~03_01_ND132_TNDN~03_02_ND132_TNDN~03_03_ND132_TNDN~03_04_ND132_TNDN~03_1_MGT_TNDN";
                strVersionXmlNew = "239";
                strVersionAppOld = "245";
                WinFnProcess.ConverDataVersionKHBS(strVersionOld, strVersionXmlNew, strVersionAppOld);

                // These two methods on this form run after all the versioned conversions and
                // before the parameterless fix-ups below.
                convertDL_MGT_ND92();

                checkSuDungLoaiToKhai();

                // Fix data file 01_6_CSSX_GTGT_TT80
                WinFnProcess.FixDataFile_01_6_CSSX_GTGT_TT80();

                // Convert dữ liệu file data
                WinFnProcess.ConvertDataCommon();

                // fix data file_03_8_TNDN_TT80
                WinFnProcess.FixDataFile_03_8_TNDN_TT80();

                // fix data file_01_DNHUY
                WinFnProcess.FixDataFile_01_DNHUY();

                // fix code phu luc VTNN
                WinFnProcess.FixPhuLucVTNN("01_1_VTNN_TT80", "251");
                WinFnProcess.FixPhuLucVTNN("01_2_VTNN_TT80", "251");
                WinFnProcess.FixPhuLucVTNN("01_3_VTNN_TT80", "251");

                // fix code cu CCCD
                WinFnProcess.Fix05QTTSuaDuLieu("05_1_QTT_TNCN_TT80", "279", "###Thẻ CCCD###", "###Thẻ CCCD/Số định danh cá nhân###");
                // The same old label and its replacement are applied to three 05 QTT TT80 files,
                // all at "279".
                WinFnProcess.Fix05QTTSuaDuLieu("05_2_QTT_TNCN_TT80", "279", "###Thẻ CCCD###", "###Thẻ CCCD/Số định danh cá nhân###");
                WinFnProcess.Fix05QTTSuaDuLieu("05_3_QTT_TNCN_TT80", "279", "###Thẻ CCCD###", "###Thẻ CCCD/Số định danh cá nhân###");

                // Thay thế file csv ReplaceDataFile - F5: Ds_tien_nop_TNCN
                WinFnProcess.ReplaceDataFileDSNopThayTNCN("Ds_tien_nop_TNCN");

                // Thay thế file csv ReplaceDataFile
                try
                {
                    // Unlike ConvertVersion.xml, ReplaceDataFile.xml is read from APPPATH. Each
                    // Item becomes one ReplaceDataFileCommon call. DataFileName, VersionXml,
                    // ConvertType, TxtOld and TxtNew are required; TablePath defaults to empty and
                    // VersionApp to -1. The first bad item ends the loop through the catch below,
                    // while Load carries on.
                    string szFileName = HTKKConfig.APPPATH + "\\ReplaceDataFile.xml";
                    XmlDocument doc = new XmlDocument();
                    if (File.Exists(szFileName))
                    {
                        doc.Load(szFileName);
                        XmlNodeList nodeList = doc.GetElementsByTagName("Item");

                        foreach (XmlNode node in nodeList)
                        {
                            string DataFileName = node.Attributes["DataFileName"].Value;
                            string VersionXml = node.Attributes["VersionXml"].Value;
                            string ConvertType = node.Attributes["ConvertType"].Value;
                            string TablePath = node.Attributes["TablePath"] != null
                                ? node.Attributes["TablePath"].Value
                                : "";
                            string TxtOld = node.Attributes["TxtOld"].Value;
                            string TxtNew = node.Attributes["TxtNew"].Value;

                            int VersionApp = node.Attributes["VersionApp"] != null
                                ? Convert.ToInt32(node.Attributes["VersionApp"].Value)
                                : -1;

                            WinFnProcess.ReplaceDataFileCommon(DataFileName
                                , VersionXml
                                , ConvertType
                                , VersionApp
                                , TablePath
                                , TxtOld
                                , TxtNew);
                        }
                    }
                }
                catch (Exception ex)
                {
                    HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                }

                // Kết thúc convert dữ liệu

                WinSettings.KieuKy = strKieuKy;

                // strKieuKy, copied to WinSettings.KieuKy just before, picks the layout. Codes 6
                // and 31 share one layout method. A code not listed gets no layout call but still
                // reaches SetDefaultValues.
                switch (strKieuKy)
                {
                    case "1":
                        SetLayoutToKhaiBoSung();
                        break;

                    case "2":
                        SetLayoutToKhaiChinhThuc();
                        break;

                    case "3":
                        SetLayoutToKhaiCoDanhMucNganhNghe();
                        break;

                    case "4":
                        SetLayoutToKhaiCoPhuLuc();
                        break;

                    case "5":
                        SetLayoutToKhaiKhongCoDanhMucNganhNghe();
                        break;

                    case "6":
                        SetLayoutToKhaiKhongCoPhuLuc();
                        break;

                    case "7":
                        SetLayoutToKhaiKyQuyTuNgayDenNgay();
                        break;

                    case "8":
                        // Kind 8 splits three ways by menu: 47 and K7 get the CTLN layout, O1 to
                        // O5 get the variant with a tax-code panel, and every other menu gets the
                        // plain per-occurrence layout.
                        if (menuID == "47" || menuID == "K7")
                            SetLayoutToKhaiLanCTLN();
                        else
                        {
                            // Wrapping both the list and menuID in '~' makes IndexOf match whole
                            // codes only. For example, menuID "O1" finds "~O1~" at index 0, while
                            // a one-character id such as "1" searches for "~1~" and gets -1.
                            if ("~O1~O2~O3~O4~O5~".IndexOf("~" + menuID + "~") < 0)
                                SetLayoutToKhaiLanPhatSinh();
                            else
                                SetLayoutToKhaiLanPhatSinhMst();
                        }

                        break;

                    case "9":
                        SetLayoutToKhaiLanXuatBanThang();
                        break;

                    case "10":
                        SetLayoutToKhaiNam();
                        break;

                    case "11":
                        SetLayoutToKhaiNamTuNgayDenNgay();
                        break;

                    case "26":
                        SetLayoutToKhaiNamTuNgayDenNgayBCTC();
                        break;

                    case "38":
                        SetLayoutToKhaiQuyBCTC();
                        break;

                    case "12":
                        SetLayoutToKhaiNamTuThangDenThang();
                        break;

                    case "25":
                        SetLayoutToKhaiNamTuThangDenThangNone();
                        break;

                    case "24":
                        SetLayoutToKhaiNamNone();
                        break;

                    case "13":
                        SetLayoutToKhaiNamLanPhatSinh();
                        break;

                    case "14":
                        SetLayoutToKhaiQuy();
                        break;

                    case "15":
                        SetLayoutToKhaiQuyTuNgayDenNgay();
                        break;

                    case "16":
                        SetLayoutToKhaiQuyTuThangDenThang();
                        break;

                    case "17":
                        SetLayoutToKhaiThang();
                        break;

                    case "18":
                        SetLayoutToKhaiThangLanPhatSinh();
                        break;

                    case "19":
                        SetLayoutToKhaiThangQuy();
                        break;

                    case "27":
                        SetLayoutToKhaiThangQuyKhongDMNN();
                        break;

                    case "20":
                        SetLayoutToKhaiThangQuyTuNgayDenNgay();
                        break;

                    case "21":
                        SetLayoutToKhaiThangQuyLanPhatSinh();
                        break;

                    case "22":
                        SetLayoutToKhaiTuNgayDenNgay();
                        break;

                    case "28":
                        SetLayoutToKhaiNamQuy_BSTuThangDenThangDmnnPl();
                        break;

                    case "29":
                        SetLayoutToKhaiNamQuy();
                        break;

                    case "23":
                        SetLayoutThemPhuLuc();
                        break;

                    case "30":
                        SetLayoutToKhaiQuyBSTuThangDenThang();
                        break;

                    case "31":
                        SetLayoutToKhaiKhongCoPhuLuc();
                        break;

                    case "32":
                        SetLayoutToKhaiQuyBSTuThangDenThangOnly();
                        break;

                    case "33":
                        SetLayoutToKhaiThangLanPS_BS_DMNN_PL();
                        break;

                    case "34":
                        SetLayoutToKhaiNam_BS_TuThang_DenThang_DMNN_PL();
                        break;

                    case "36":
                        SetLayoutToKhaiNamCoNgayLapKHBS();
                        break;

                    // Kind 0 returns right after hiding the form, so it skips SetDefaultValues,
                    // the catalogue combos, centering and the appendix grid; only menus 10 and 67
                    // load default information first.
                    case "0":
                        SetLayoutToKhaiKhongCoForm();

                        if (menuID == "10" || menuID == "67")
                            LoadDefaultInfor();
                        this.Hide();

                        return;

                    case "35":
                        SetLayoutToKhaiNamThangQuyLanPhatSinh();
                        break;

                    case "37":
                        SetLayoutToKhaiNamKyTuNgayDenNgay();
                        break;

                    case "42":
                        SetLayoutToQDDSThueMSTToChucCaNhanNamThangQuy();
                        break;

                    case "39":
                        SetLayoutToKhaiDNHT();
                        break;

                    case "43":
                        SetLayoutToKhai01HT();
                        break;

                    case "44":
                        SetLayoutToKhai02HT();
                        break;

                    default:
                        break;
                }
                // Reached for every kind except 0.
                SetDefaultValues();

                // Menus 66 and 52 hide the form and stop here, like kind 0, except that defaults
                // have already been set.
                if (menuID == "66" || menuID == "52")
                {
                    this.Hide();
                    return;
                }

                // TH 01/GTGT, 05/KK-TTĐB
                if (menuID == "01" || menuID == "I5")
                {
                    // check version DM_NNKD
                    XmlDataDocument doc1 = new XmlDataDocument();
                    // Reads Catalogue_DM_NNKD.xml from INTERFACE_INI without an existence check,
                    // so a missing file throws here and the outer catch ends Load.
                    FileStream fs = new FileStream(HTKKConfig.INTERFACE_INI + "\\Catalogue_DM_NNKD.xml", FileMode.Open, FileAccess.Read);
                    doc1.Load(fs);
                    XmlNodeList nodeList = doc1.GetElementsByTagName("Item");
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    // Each Item Value is split on "###". Items with fewer than three parts are
                    // skipped, and only those whose first part is 01_GTGT_240 are kept, keyed by
                    // the second part with the third part as display text.
                    foreach (XmlNode node in nodeList)
                    {
                        string Value = node.Attributes["Value"].Value;
                        string[] arrResult = Regex.Split(Value, "###");
                        if (arrResult.Length < 3)
                            continue;

                        if (arrResult[0].Equals("01_GTGT_240"))
                        {
                            // The year in mskYear chooses the code range: for 2021 or later only
                            // codes below 7 are kept, otherwise only codes 7 and up. Example: with
                            // year 2022, an item "01_GTGT_240###3###..." is added and one with
                            // code 8 is dropped; with year 2020 the reverse happens. A key
                            // repeated within the chosen range makes Dictionary.Add throw, which
                            // ends Load in the outer catch.
                            if (mskYear.Text.ConvertToInt(0) >= 2021)
                            {
                                if (arrResult[1].ConvertToInt(0) < 7)
                                {
                                    dict.Add(arrResult[1], arrResult[2]);
                                }
                            }
                            else
                            {
                                if (arrResult[1].ConvertToInt(0) >= 7)
                                {
                                    dict.Add(arrResult[1], arrResult[2]);
                                }
                            }
                        }
                    }
                    if (dict != null && dict.Count > 0)
                    {
                        // Binding a BindingSource over the dictionary exposes each KeyValuePair,
                        // which is why DisplayMember is "Value" and ValueMember is "Key". When
                        // nothing passes the filter, the combo keeps whatever source it already
                        // had.
                        cboNganhKD.DataSource = new BindingSource(dict, null);
                        cboNganhKD.DisplayMember = "Value";
                        cboNganhKD.ValueMember = "Key";
                        cboNganhKD.Refresh();
                    }
                }

                // TH các loại mẫu NTNN K2, K3, J7, E6, E7, D7
                if (!("~K2~K3~J7~E6~E7~D7~".IndexOf("~" + menuID + "~") < 0))
                {
                    // Only menus K2, K3, J7, E6, E7 and D7 reach here, matched with the same
                    // '~'-delimited test. Each DM_LOAI_TIEN_DK.xml item must contain "###" so that
                    // index 1 exists; its first part becomes the key and the second part the shown
                    // text. No filter is applied, and a duplicate key throws as above.
                    XmlDataDocument doc1 = new XmlDataDocument();
                    FileStream fs = new FileStream(HTKKConfig.INTERFACE_INI + "\\DM_LOAI_TIEN_DK.xml", FileMode.Open, FileAccess.Read);
                    doc1.Load(fs);
                    XmlNodeList nodeList = doc1.GetElementsByTagName("Item");
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    foreach (XmlNode node in nodeList)
                    {
                        string Value = node.Attributes["Value"].Value;
                        string[] arrResult = Regex.Split(Value, "###");
                        dict.Add(arrResult[0], arrResult[1]);
                    }
                    if (dict != null && dict.Count > 0)
                    {
                        cboLoaiTien.DataSource = new BindingSource(dict, null);
                        cboLoaiTien.DisplayMember = "Value";
                        cboLoaiTien.ValueMember = "Key";
                        cboLoaiTien.Refresh();
                        // The first currency is selected after binding; this only runs when the
                        // dictionary has at least one entry.
                        cboLoaiTien.SelectedIndex = 0;
                    }
                }

                // Centers the form on the primary screen using its current size. Example: a
                // 1920x1080 screen and an 800x600 form give a location of (560, 240).
                Location = new Point((Screen.PrimaryScreen.Bounds.Width - Size.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Size.Height) / 2);

                NopTheoTinhCQT();
                TruongHopQuyetToan();

                getTTDuAnDT();

                // The appendix grid is filled only when the chosen layout left pnVT2_PhuLucKeKhai
                // visible. For Q5 and Q6 the panel is hidden afterwards, so their grid is still
                // loaded but not shown.
                if (pnVT2_PhuLucKeKhai.Visible)
                {
                    LoadPhuLucSpread();
                }

                if (menuID == "Q5" || menuID == "Q6")
                {
                    pnVT2_PhuLucKeKhai.Visible = false;
                }

                Resize();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Fills the appendix grid. GetPeriodInfo is called with WinSettings.TTPeriodInfo, the same
        /// object then used to derive the data file name suffix. That suffix and the panel's
        /// visibility select the already declared appendices, which are kept in
        /// WinSettings.DicSheet. Sheet 0 of axfpsPhuLuc is then bound from elemList, and the leave
        /// handler runs once with the form's control lists. The suffix is stored in a field and
        /// DicSheet in WinSettings, so both outlive this call.
        /// </summary>
        private void LoadPhuLucSpread()
        {
            try
            {
                GetPeriodInfo(WinSettings.TTPeriodInfo);

                strFileNameExtend = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);

                WinSettings.DicSheet = WinFnProcess.GetPhuLucDaKeKhai(pnVT2_PhuLucKeKhai.Visible, strFileNameExtend);

                WinSpreadProcess.BindDataToPhuLucSpread(axfpsPhuLuc.Sheets[0], elemList, chkChonPhuLucKeKhaiAll, null);

                WinDoWorkEvent.event_Leave(axfpsPhuLuc, listCheckBox, listMaskedTextBox, listComboBox, listRadioButton, "LoadPhuLucSpread");

                // For menus 68, 14, 13, 18, 62 and 65, the select-all appendix checkbox is
                // disabled after binding.
                if (
                    menuID.Equals("68") ||
                    menuID.Equals("14") ||
                    menuID.Equals("13") ||
                    menuID.Equals("18") ||
                    menuID.Equals("62") ||
                    menuID.Equals("65"))
                {
                    chkChonPhuLucKeKhaiAll.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown, so when called from Load it is logged
                // a second time by Load's catch and the rest of Load is skipped.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Every SetLayout method follows one pattern: eight flags for the check-box row, five each
        /// for the two date rows, three for the first/supplementary row, one for the business-line
        /// row and one for the appendix panel. This method and SetLayoutToKhaiChinhThuc pass
        /// identical arguments, and SetLayoutToKhaiKhongCoDanhMucNganhNghe differs from them only
        /// by showing the appendix panel.
        /// </summary>
        private void SetLayoutToKhaiBoSung()
        {
            ShowDetailpnVT1_1CheckBox(
                 bool.Parse("false"),
                 bool.Parse("true"),
                 bool.Parse("false"),
                 bool.Parse("true"),
                 bool.Parse("false"),
                 bool.Parse("false"),
                 bool.Parse("false"),
                 bool.Parse("false"));

            // chkTkhaiThang is ticked after the check-box flags are applied, and the date row is
            // then reset rather than configured with flags.
            chkTkhaiThang.Checked = true;

            ResetpnVT1_2NgayThangQuyNam();

            ShowDetailpnVT1_3TuNgayDenNgay(
                  bool.Parse("false"),
                  bool.Parse("false"),
                  bool.Parse("false"),
                  bool.Parse("false"),
                  bool.Parse("false"));

            ShowDetailpnVT1_4LanDauBoXung(
                bool.Parse("false"),
                bool.Parse("true"),
                bool.Parse("false"));

            ShowDetailpnVT1_5DanhMucNghe(
                    bool.Parse("false"));

            ShowDetailpnVT2_PhuLucKeKhai(bool.Parse("false"));

            this.Resize();
        }

        private void SetLayoutToKhaiChinhThuc()
        {
            ShowDetailpnVT1_1CheckBox(
               bool.Parse("false"),
               bool.Parse("true"),
               bool.Parse("false"),
               bool.Parse("true"),
               bool.Parse("false"),
               bool.Parse("false"),
               bool.Parse("false"),
               bool.Parse("false"));

            chkTkhaiThang.Checked = true;

            ResetpnVT1_2NgayThangQuyNam();

            ShowDetailpnVT1_3TuNgayDenNgay(
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"));

            ShowDetailpnVT1_4LanDauBoXung(
                bool.Parse("false"),
                bool.Parse("true"),
                bool.Parse("false"));

            ShowDetailpnVT1_5DanhMucNghe(
                    bool.Parse("false"));

            ShowDetailpnVT2_PhuLucKeKhai(bool.Parse("false"));

            this.Resize();
        }

        /// <summary>
        /// Unlike the month-based layouts, it hides the whole check-box row, configures the date
        /// row directly with its last two flags on, and shows both the business-line and appendix
        /// panels.
        /// </summary>
        private void SetLayoutToKhaiCoDanhMucNganhNghe()
        {
            ShowDetailpnVT1_1CheckBox(
              bool.Parse("false"),
              bool.Parse("false"),
              bool.Parse("false"),
              bool.Parse("false"),
              bool.Parse("false"),
              bool.Parse("false"),
              bool.Parse("false"),
              bool.Parse("false"));

            ShowDetailpnVT1_2NgayThangQuyNam(
              bool.Parse("false"),
              bool.Parse("false"),
              bool.Parse("false"),
              bool.Parse("true"),
              bool.Parse("true"));

            ShowDetailpnVT1_3TuNgayDenNgay(
               bool.Parse("false"),
               bool.Parse("false"),
               bool.Parse("false"),
               bool.Parse("false"),
               bool.Parse("false"));

            ShowDetailpnVT1_4LanDauBoXung(
                bool.Parse("false"),
                bool.Parse("true"),
                bool.Parse("false"));

            ShowDetailpnVT1_5DanhMucNghe(bool.Parse("true"));

            ShowDetailpnVT2_PhuLucKeKhai(bool.Parse("true"));

            this.Resize();
        }

        /// <summary>
        /// Unlike the other layouts here, it neither resets nor configures the date row and does
        /// not call Resize; chkTkhaiThang is ticked last, after the panels are set.
        /// </summary>
        private void SetLayoutToKhaiCoPhuLuc()
        {
            ShowDetailpnVT1_1CheckBox(
                bool.Parse("false"),
                bool.Parse("true"),
                bool.Parse("false"),
                bool.Parse("true"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"));

            ShowDetailpnVT1_3TuNgayDenNgay(
            bool.Parse("false"),
            bool.Parse("false"),
            bool.Parse("false"),
            bool.Parse("false"),
            bool.Parse("false"));

            ShowDetailpnVT1_4LanDauBoXung(
                bool.Parse("false"),
                bool.Parse("true"),
                bool.Parse("false"));

            ShowDetailpnVT1_5DanhMucNghe(
                    bool.Parse("true"));

            ShowDetailpnVT2_PhuLucKeKhai(bool.Parse("true"));

            chkTkhaiThang.Checked = true;
        }

        private void SetLayoutToKhaiKhongCoDanhMucNganhNghe()
        {
            ShowDetailpnVT1_1CheckBox(
                bool.Parse("false"),
                bool.Parse("true"),
                bool.Parse("false"),
                bool.Parse("true"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"));

            chkTkhaiThang.Checked = true;

            ResetpnVT1_2NgayThangQuyNam();

            ShowDetailpnVT1_3TuNgayDenNgay(
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"));

            ShowDetailpnVT1_4LanDauBoXung(
                bool.Parse("false"),
                bool.Parse("true"),
                bool.Parse("false"));

            ShowDetailpnVT1_5DanhMucNghe(bool.Parse("false"));

            ShowDetailpnVT2_PhuLucKeKhai(bool.Parse("true"));

            this.Resize();
        }

        /// <summary>
        /// Same base as the month layouts without the appendix panel; Load uses it for both kind 6
        /// and kind 31.
        /// </summary>
        private void SetLayoutToKhaiKhongCoPhuLuc()
        {
            ShowDetailpnVT1_1CheckBox(
                bool.Parse("false"),
                bool.Parse("true"),
                bool.Parse("false"),
                bool.Parse("true"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"));

            chkTkhaiThang.Checked = true;

            ResetpnVT1_2NgayThangQuyNam();

            // Menus 02 and D2 also show the project-code panel. For 02 the text box replaces the
            // combo, while D2 keeps whatever visibility ShowDetailpnMaHSDADT gave those two
            // controls.
            if (menuID == "02" || menuID == "D2")
            {
                ShowDetailpnMaHSDADT(true);
                if (menuID == "02")
                {
                    txtMaHSDNHT_DADT.Visible = true;
                    cbMaHSDNHT_DADT.Visible = false;
                }
            }

            ShowDetailpnVT1_3TuNgayDenNgay(
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"));

            ShowDetailpnVT1_4LanDauBoXung(
                bool.Parse("false"),
                bool.Parse("true"),
                bool.Parse("false"));

            ShowDetailpnVT1_5DanhMucNghe(bool.Parse("false"));

            ShowDetailpnVT2_PhuLucKeKhai(bool.Parse("false"));

            this.Resize();
        }

        /// <summary>
        /// The check-box row shows its third and fourth boxes; menu 13 starts on chkTKKy and every
        /// other menu on chkTKQuy. The from/to row shows its second and third fields, and every
        /// flag of the first/supplementary row is off.
        /// </summary>
        private void SetLayoutToKhaiKyQuyTuNgayDenNgay()
        {
            ShowDetailpnVT1_1CheckBox(
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("true"),
                bool.Parse("true"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"));

            if (menuID == "13")
                chkTKKy.Checked = true;
            else
                chkTKQuy.Checked = true;

            ResetpnVT1_2NgayThangQuyNam();

            ShowDetailpnVT1_3TuNgayDenNgay(
                bool.Parse("false"),
                bool.Parse("true"),
                bool.Parse("true"),
                bool.Parse("false"),
                bool.Parse("false"));

            ShowDetailpnVT1_4LanDauBoXung(
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"));

            ShowDetailpnVT1_5DanhMucNghe(bool.Parse("false"));

            ShowDetailpnVT2_PhuLucKeKhai(bool.Parse("false"));

            this.Resize();
        }

        /// <summary>
        /// Builds the per-occurrence layout and then applies menu-specific overrides in sequence.
        /// Later blocks rewrite panels that earlier blocks set, so moving a block changes the
        /// result.
        /// </summary>
        private void SetLayoutToKhaiLanPhatSinh()
        {
            ShowDetailpnVT1_1CheckBox(
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"));

            ShowDetailpnVT1_2NgayThangQuyNam(
                 bool.Parse("true"),
                bool.Parse("true"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("true"));

            ShowDetailpnVT1_3TuNgayDenNgay(
               bool.Parse("false"),
               bool.Parse("false"),
               bool.Parse("false"),
               bool.Parse("false"),
               bool.Parse("false"));

            // Menus in this list, including those matched in strMenuId by the '~' test, get the
            // first/supplementary row with every flag off; all other menus get its second flag on.
            string strMenuId = "~M1~M2~G3~";
            if (menuID == "07" || menuID == "27" || menuID == "91" ||
                menuID == "64" || menuID == "B6" ||
                menuID == "B7" || menuID == "G1" ||
                menuID == "M5" || menuID == "N6" ||
                menuID == "M6" || menuID == "O8" ||
                menuID == "B2" || menuID == "O9" ||
                menuID == "N2" || strMenuId.IndexOf("~" + menuID + "~") >= 0 ||
                menuID == "P1" || menuID == "P6")
            {
                ShowDetailpnVT1_4LanDauBoXung(
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"));
            }
            else
            {
                ShowDetailpnVT1_4LanDauBoXung(
                bool.Parse("false"),
                bool.Parse("true"),
                bool.Parse("false"));
            }

            if (menuID == "M8" || menuID == "M9")
            {
                ShowDetailpnVT1_5DanhMucNghe(bool.Parse("true"));
            }
            else
            {
                ShowDetailpnVT1_5DanhMucNghe(bool.Parse("false"));
            }

            if (menuID == "73" || menuID == "N2")
                ShowDetailpnVT2_PhuLucKeKhai(bool.Parse("true"));
            else
                ShowDetailpnVT2_PhuLucKeKhai(bool.Parse("false"));

            // Runs after the choice above and calls ShowDetailpnVT1_4LanDauBoXung again with the
            // second flag on, so for these five menus this call decides the row; the two options
            // are also relabelled.
            if (menuID == "G4" || menuID == "N5" ||
                menuID == "H5" || menuID == "O7" ||
                menuID == "P5")
            {
                ShowDetailpnVT1_4LanDauBoXung(
                bool.Parse("false"),
                bool.Parse("true"),
                bool.Parse("false"));

                OptChinhthuc.Text = "Lần đầu";
                OptBosung.Text = "Thay thế";
            }
            // P7 only relabels the options and hides pnNgayLap; it keeps the first/supplementary
            // flags chosen above.
            if (menuID == "P7")
            {
                OptChinhthuc.Text = "Thông báo lần đầu";
                OptBosung.Text = "Thông báo thay đổi";
                pnNgayLap.Visible = false;
            }

            // T6 shows the business-line panel again after it was hidden above, and relabels its
            // caption.
            if (menuID == "T6")
            {
                ShowDetailpnVT1_5DanhMucNghe(true);
                lblNganhKD.Text = "Hình thức kê khai";
            }

            // P1 and P6 reveal the from/to row and the issue-number panel, then move mskDay 17
            // pixels right and pnThang 2 pixels right. The offsets are added to current positions,
            // so running this layout twice on one form shifts them again.
            if (menuID == "P1" || menuID == "P6")
            {
                pnVT1_3TuNgayDenNgay.Visible = true;
                pnLanXuatBan.Visible = true;
                lblLanXuat.Text = "Lần gửi";
                mskDay.Location = new Point(mskDay.Location.X + 17, mskDay.Location.Y);
                lblNgay.Text = "Ngày lập";
                pnThang.Location = new Point(pnThang.Location.X + 2, pnThang.Location.Y);
            }

            if (menuID == "P1" || menuID == "P6")
            {
                // The tax-code panel is reused for another number: its label changes, and txtMst
                // moves 110 pixels left while widening by 100, so its right edge ends 10 pixels
                // left of where it was.
                ShowDetailpnMst(bool.Parse("true"));
                lblMst.Text = "Số chứng từ nộp NSNN";
                lblMst.AutoSize = true;
                txtMst.Location = new Point(txtMst.Location.X - 110, txtMst.Location.Y);
                txtMst.Width += 100;
            }

            this.Resize();
        }

        /// <summary>
        /// Same base as SetLayoutToKhaiLanPhatSinh but without menu overrides: the
        /// first/supplementary row's second flag is always on and the tax-code panel is shown. Load
        /// picks this layout for kind 8 with menus O1 to O5.
        /// </summary>
        private void SetLayoutToKhaiLanPhatSinhMst()
        {
            ShowDetailpnVT1_1CheckBox(
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"));

            ShowDetailpnVT1_2NgayThangQuyNam(
                 bool.Parse("true"),
                bool.Parse("true"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("true"));

            ShowDetailpnVT1_3TuNgayDenNgay(
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"),
                bool.Parse("false"));

            ShowDetailpnVT1_4LanDauBoXung(
                bool.Parse("false"),
                bool.Parse("true"),
                bool.Parse("false"));

            ShowDetailpnVT1_5DanhMucNghe(bool.Parse("false"));

            ShowDetailpnMst(bool.Parse("true"));

            ShowDetailpnVT2_PhuLucKeKhai(bool.Parse("false"));

            this.Resize();
        }
    }
}

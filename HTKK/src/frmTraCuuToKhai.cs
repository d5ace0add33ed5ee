/*
 * Lets the user search the saved data files in HTKKConfig.DATAFILES\<mst> by the DropSacThue group
 * and the DropLoaiToKhai entry, and by a period range, then open one or delete the checked ones.
 * The constructor first runs a long, fixed sequence of in-place data-file conversions through
 * WinFnProcess, then fills both combos from the menu XML and Map.xml. Changing either combo
 * rebuilds the period-entry user control in panelLoadControls and calls LoadGridView. LoadGridView
 * rereads the folder, filters and numbers the files, resolves two amount columns and binds the
 * grid. The static dictionaries dicSacThue, dictData and dictDataFull are shared by every handler.
 * listDataFileResult must stay in step with the grid's STT column, because btnOpen_Click uses STT
 * to index it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Implement;

namespace HTKK
{
    public partial class frmTraCuuToKhai : Form
    {
        
        /// <summary>
        /// Static, so it holds the node passed to the most recently constructed form and is shared
        /// by every instance.
        /// </summary>
        static XmlNode _XmlNode;
        
        /// <summary>
        /// Entries kept by the last LoadGridView call, in grid order. btnOpen_Click turns the
        /// grid's 1-based STT into an index into this list, so it is rebuilt whenever the grid is
        /// rebound.
        /// </summary>
        List<HTKKTraCuuInfo> listDataFileResult;

        /// <summary>
        /// Maps a group key to a description. The text before the first '$' is shown in
        /// DropSacThue. The text from '$' onward lists the two-character ID prefixes that belong to
        /// the group (see DropSacThue_SelectedIndexChanged).
        /// </summary>
        static Dictionary<string, string> dicSacThue = new Dictionary<string, string>();
        /// <summary>
        /// Entries currently offered in DropLoaiToKhai and searched by LoadGridView. It is either
        /// the same object as dictDataFull or a new, filtered dictionary built when a group is
        /// chosen.
        /// </summary>
        static Dictionary<string, HTKKTraCuuInfo> dictData = new Dictionary<string, HTKKTraCuuInfo>();
        /// <summary>
        /// All entries read from Map.xml. The group filter builds a new dictionary instead of
        /// adding to or removing from dictData, so this full set stays intact while the two names
        /// share one object.
        /// </summary>
        static Dictionary<string, HTKKTraCuuInfo> dictDataFull = new Dictionary<string, HTKKTraCuuInfo>();
        /// <summary>
        /// Table of the files found in the taxpayer folder. It is reread from disk before each
        /// search, so deletions and conversions show up.
        /// </summary>
        static DataTable ListDataTableFile = new DataTable();
        /// <summary>
        /// Set by grid checkbox clicks and cleared by chkAll_CheckedChanged and chkAll_Click. While
        /// it is true, chkAll_Click does nothing.
        /// </summary>
        Boolean isEventContent = false;
        /// <summary>
        /// When true, LoadDropLoaiToKhai adds the leading "-1" entry. It is true for the first fill
        /// and whenever the selected group key is not in dicSacThue.
        /// </summary>
        Boolean isFisrtLoad = true;
        /// <summary>
        /// Extra entry text for DropLoaiToKhai; when it is non-empty, the entry is added with key
        /// "-2".
        /// </summary>
        String strDropTK = "";
        /// <summary>
        /// Period kind (LoaiTK) of the selected entry, such as M, Q, K or D. btnTraCuu_Click uses
        /// it to choose how the range is validated.
        /// </summary>
        String loaiKyKeKhai = "";
        
        /// <summary>
        /// The order matters here: every data-file conversion runs before the file table is read at
        /// the end, so the first search sees converted files. Only the two XML-driven loops catch
        /// and log their own failures; exceptions from the other calls propagate out of the
        /// constructor.
        /// </summary>
        public frmTraCuuToKhai(XmlNode xmlNode)
        {
            // Must run first, because the combos and the panel it creates are filled further down.
            InitializeComponent();
            _XmlNode = xmlNode;
            XmlNodeList nodes = WinSettings.xmlDocMenu.SelectNodes("/Root/Menu");
            // The group list comes from the /Root/Menu nodes of the already loaded menu document;
            // the entry list comes from Map.xml.
            dicSacThue = HTKKFactory.GetInstanceHTKKTraCuu().GetDicSacThue(nodes);
            dictData = HTKKFactory.GetInstanceHTKKTraCuu().GetDictDataByMapFileXml("Map.xml");
            // Assigns the same reference, not a copy: until a group is chosen, dictData and
            // dictDataFull are one dictionary.
            dictDataFull = dictData;

            // Fixed sequence of one-off adjustments to saved data files; each call runs every time
            // the form is constructed.
            WinFnProcess.Createa_PL_KHBS();
            WinFnProcess.FixDatafileConfig_03_3C_TNDN_TT80();
            WinFnProcess.FixFileNameKHBS_01_GTGT_TT80();
            WinFnProcess.FixFileNameKHBS_02_TTDB_TT80();
            // The same call is applied to four data file names with the same version argument.
            WinFnProcess.FixFileNameThangToiNgay("02_PBVMT_TT80", "251");
            WinFnProcess.FixFileNameThangToiNgay("02_PH_TT80", "251");
            WinFnProcess.FixFileNameThangToiNgay("02_TAIN_TT80", "251");
            WinFnProcess.FixFileNameThangToiNgay("02_1_TAIN_TT80", "251");
            WinFnProcess.FixFileNameNamToiNgay("04_TNDN_TT80", "251");
            WinFnProcess.FixFileNameNamToiNgay("04_2_MGT_TNDN_TT80", "251");
            // The cell IDs are passed as one comma-separated string.
            WinFnProcess.RemoveCellById("04_TNDN_TT80", "251", "AI_21,AJ_21,S_27,CR_27");
            WinFnProcess.FixFileDauKhiLoaiTien();
            // Passes two paths that share the TTDuAnDauTu parent for the 02_GTGT files of version
            // 241.
            WinFnProcess.FixPathStatic("02_GTGT", "241", "HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/TTDuAnDauTu/diaChiThucHienDuAn", "HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/TTDuAnDauTu/soNha");
            WinFnProcess.ConvertCatalogue_BVMT_CF();
            // Conversions listed in ConvertVersion.xml under HTKKConfig.INTERFACE_INI; the loop is
            // skipped entirely when that file does not exist.
            try
            {
                string xmlPath = HTKKConfig.INTERFACE_INI + "\\ConvertVersion.xml";
                XmlDocument xmlDoc = new XmlDocument();
                if (System.IO.File.Exists(xmlPath))
                {
                    xmlDoc.Load(xmlPath);
                    XmlNodeList xmlNodes = xmlDoc.GetElementsByTagName("Item");
                    foreach (XmlNode itemNode in xmlNodes)
                    {
                        // DataFileName, VersionXmlOld, VersionXmlNew and ConvertType are required.
                        // A missing one throws here, the catch below logs it, and the remaining
                        // Item elements are not processed.
                        string dataFileName = itemNode.Attributes["DataFileName"].Value;
                        string verXmlOld = itemNode.Attributes["VersionXmlOld"].Value;
                        string verXmlNew = itemNode.Attributes["VersionXmlNew"].Value;
                        string convertType = itemNode.Attributes["ConvertType"].Value;
                        // Optional attributes take these defaults: empty strings for the KHBS
                        // versions and Prefix, -1 for InsertSection and VersionApp, 0 for Restart,
                        // and false for NoRemoveAfterBK.
                        string verKHBSXmlOld = ((itemNode.Attributes["VersionXmlKHBSOld"] != null) ? itemNode.Attributes["VersionXmlKHBSOld"].Value : "");
                        string verKHBSXmlNew = ((itemNode.Attributes["VersionXmlKHBSNew"] != null) ? itemNode.Attributes["VersionXmlKHBSNew"].Value : "");
                        // Convert.ToInt32 throws on non-numeric text, which also ends the loop
                        // through the catch below.
                        int insertSection = ((itemNode.Attributes["InsertSection"] != null) ? Convert.ToInt32(itemNode.Attributes["InsertSection"].Value) : -1);
                        int restart = ((itemNode.Attributes["Restart"] != null) ? Convert.ToInt32(itemNode.Attributes["Restart"].Value) : 0);
                        int verApp = ((itemNode.Attributes["VersionApp"] != null) ? Convert.ToInt32(itemNode.Attributes["VersionApp"].Value) : -1);
                        // Only the exact text "1" turns this on; any other value leaves it false.
                        bool noRemoveAfterBK = ((itemNode.Attributes["NoRemoveAfterBK"] != null && itemNode.Attributes["NoRemoveAfterBK"].Value == "1") ? true : false);
                        string prefix = ((itemNode.Attributes["Prefix"] != null) ? itemNode.Attributes["Prefix"].Value : "");
                        WinFnProcess.ConverDataVersionCommon(dataFileName, verXmlOld, verXmlNew, convertType, insertSection, restart, verKHBSXmlOld, verKHBSXmlNew, verApp, noRemoveAfterBK, prefix);
                    }
                }


            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            // FixStt gets 0 as its last argument for these two names and the value of stt for the
            // six calls after it.
            WinFnProcess.FixStt("01_9_MGT_GTGT_TT80", "268", "pathStt", 0);
            WinFnProcess.FixStt("01_4_CNKD_TT40", "268", "pathStt", 0);

            int stt = 518;
            WinFnProcess.FixStt("04_2_MGT_GTGT_TT80", "268", "pathStt", stt);
            WinFnProcess.FixStt("01_4_TTS_TT40", "268", "pathStt", stt);
            WinFnProcess.FixStt("01_8_MGT_GTGT_TT80", "268", "pathStt", stt);
            WinFnProcess.FixStt("04_1_MGT_GTGT_TT80", "268", "pathStt", stt);
            WinFnProcess.FixStt("01_3_CNKD_TT40", "268", "pathStt", stt);
            WinFnProcess.FixStt("01_3_TTS_TT40", "268", "pathStt", stt);

            // In these lists '~' separates data file names. This list includes KHBS_03_TNDN for
            // ConverDataVersion, while the ConverDataVersionKHBS call below gets the same list
            // without it; KHBS_03_TNDN is then converted on its own with a different idxVer.
            string fileIndex = "03_TNDN~03_1A_TNDN~03_1B_TNDN~03_1C_TNDN~03_2A_TNDN~03_2B_TNDN~03_3A_TNDN~03_3B_TNDN~03_3C_TNDN~03_4_TNDN~03_5_TNDN~03_6_TNDN~03_7_TNDN~03_8_TNDN~03_9_TD_TNDN~03_02_TNDN~03_01_ND20_TNDN~03_02_ND20_TNDN~03_03_ND20_TNDN~03_04_ND20_TNDN~KHBS_03_TNDN";
            string idxVer = "231";

            
            string idxKHBS = "239";

            WinFnProcess.ConverDataVersion(fileIndex, idxVer, idxKHBS);
            fileIndex = "03_TNDN~03_1A_TNDN~03_1B_TNDN~03_1C_TNDN~03_2A_TNDN~03_2B_TNDN~03_3A_TNDN~03_3B_TNDN~03_3C_TNDN~03_4_TNDN~03_5_TNDN~03_6_TNDN~03_7_TNDN~03_8_TNDN~03_9_TD_TNDN~03_02_TNDN~03_01_ND20_TNDN~03_02_ND20_TNDN~03_03_ND20_TNDN~03_04_ND20_TNDN";
            idxVer = "231";

            
            idxKHBS = "239";

            WinFnProcess.ConverDataVersionKHBS(fileIndex, idxVer, idxKHBS);

            #region TT 80
            // Runs after the two 03 TNDN calls above, with idxVer "228" instead of "231".
            fileIndex = "KHBS_03_TNDN";
            idxVer = "228";
            idxKHBS = "239";
            WinFnProcess.ConverDataVersionKHBS(fileIndex, idxVer, idxKHBS);

            #region 01
            fileIndex = "01_LPMB_TT80";
            idxVer = "272";
            idxKHBS = "272";
            // Dedicated converter for this file; idxVer and idxKHBS are equal here.
            WinFnProcess.ConverData01LPMB_TT80(fileIndex, idxVer, idxKHBS);
            #endregion

            #region 02 TNDN - TT 80
            // Calls run in the order written. Later groups pass "239" as idxVer, the same value
            // that earlier groups pass as idxKHBS, so moving a group changes which file versions
            // it meets.
            fileIndex = "02_TNDN~KHBS_02_TNDN";
            idxVer = "207";
            idxKHBS = "239";
            WinFnProcess.ConverDataVersion(fileIndex, idxVer, idxKHBS);

            fileIndex = "02_TNDN";
            idxVer = "207";
            idxKHBS = "239";
            WinFnProcess.ConverDataVersionKHBS(fileIndex, idxVer, idxKHBS);

            fileIndex = "KHBS_02_TNDN";
            idxVer = "214";
            idxKHBS = "239";
            WinFnProcess.ConverDataVersionKHBS(fileIndex, idxVer, idxKHBS);

            // 02_1_MGT_TNDN appears only in this 239/250 step, for both the plain and the KHBS
            // call.
            fileIndex = "02_TNDN~02_1_MGT_TNDN~KHBS_02_TNDN";
            idxVer = "239";
            idxKHBS = "250";
            WinFnProcess.ConverDataVersion(fileIndex, idxVer, idxKHBS);

            fileIndex = "02_TNDN~02_1_MGT_TNDN~KHBS_02_TNDN";
            idxVer = "239";
            idxKHBS = "250";
            WinFnProcess.ConverDataVersionKHBS(fileIndex, idxVer, idxKHBS);

            #endregion

            #region 04 TNDN - TT 80
            // Same pattern as the 02 TNDN region: a 208/239 step for both calls, then a 239/250
            // step that adds 04_1_MGT_TNDN.
            fileIndex = "04_TNDN~KHBS_04_TNDN";
            idxVer = "208";
            idxKHBS = "239";
            WinFnProcess.ConverDataVersion(fileIndex, idxVer, idxKHBS);

            fileIndex = "04_TNDN~KHBS_04_TNDN";
            idxVer = "208";
            idxKHBS = "239";
            WinFnProcess.ConverDataVersionKHBS(fileIndex, idxVer, idxKHBS);

            fileIndex = "04_TNDN~04_1_MGT_TNDN~KHBS_04_TNDN";
            idxVer = "239";
            idxKHBS = "250";
            WinFnProcess.ConverDataVersion(fileIndex, idxVer, idxKHBS);

            fileIndex = "04_TNDN~04_1_MGT_TNDN~KHBS_04_TNDN";
            idxVer = "239";
            idxKHBS = "250";
            WinFnProcess.ConverDataVersionKHBS(fileIndex, idxVer, idxKHBS);
            #endregion

            #region 01 GTGT - TT 80
            // The same list and arguments go to both the plain and the KHBS converter.
            fileIndex = "01_5_GTGT~01_6_GTGT~01_7_GTGT~01_1_TD_GTGT~01_2_TD_GTGT";
            idxVer = "212";
            idxKHBS = "240";
            WinFnProcess.ConverDataVersion(fileIndex, idxVer, idxKHBS);
            WinFnProcess.ConverDataVersionKHBS(fileIndex, idxVer, idxKHBS);

            // 01_GTGT has its own converter, while its KHBS file is converted below with idxVer
            // "228".
            fileIndex = "01_GTGT";
            idxVer = "212";
            idxKHBS = "240";
            WinFnProcess.ConverDataVersion01GTGT(fileIndex, idxVer, idxKHBS);

            fileIndex = "KHBS_01_GTGT";
            idxVer = "228";
            idxKHBS = "240";
            WinFnProcess.ConverDataVersionKHBS(fileIndex, idxVer, idxKHBS);

            #endregion

            #region 02 GTGT - TT 80
            // 02_GTGT and 04_GTGT each use a dedicated converter, and their KHBS files use idxVer
            // "204".
            fileIndex = "02_GTGT";
            idxVer = "212";
            idxKHBS = "241";
            WinFnProcess.ConverDataVersion02GTGT(fileIndex, idxVer, idxKHBS);

            fileIndex = "KHBS_02_GTGT";
            idxVer = "204";
            idxKHBS = "241";
            WinFnProcess.ConverDataVersionKHBS(fileIndex, idxVer, idxKHBS);
            #endregion

            #region 04 GTGT - TT 80
            fileIndex = "04_GTGT";
            idxVer = "212";
            idxKHBS = "241";
            WinFnProcess.ConverDataVersion04GTGT(fileIndex, idxVer, idxKHBS);

            fileIndex = "KHBS_04_GTGT";
            idxVer = "204";
            idxKHBS = "241";
            WinFnProcess.ConverDataVersionKHBS(fileIndex, idxVer, idxKHBS);
            #endregion

            #region 01 DNHT - TT 80
            // Only a dedicated converter runs for 01_DNHT; no separate KHBS call follows.
            fileIndex = "01_DNHT";
            idxVer = "222";
            idxKHBS = "244";
            WinFnProcess.ConverDataVersion01DNHT(fileIndex, idxVer, idxKHBS);
            #endregion
            #region 05 QTT - TT 80

            // These three files get both the plain and the KHBS call, while 05_1_QTT_TNCN below
            // goes through its own converter.
            fileIndex = "05_QTT_TNCN~05_2_QTT_TNCN~05_3_QTT_TNCN";
            idxVer = "216";
            idxKHBS = "242";
            WinFnProcess.ConverDataVersion(fileIndex, idxVer, idxKHBS);
            WinFnProcess.ConverDataVersionKHBS(fileIndex, idxVer, idxKHBS);

            fileIndex = "05_1_QTT_TNCN";
            idxVer = "216";
            idxKHBS = "242";
            WinFnProcess.ConverDataVersion05_1_QTT(fileIndex, idxVer, idxKHBS);
            #endregion

            #region 200 - TT 80
            // Two of the 200 files use dedicated converters; the remaining two share the plain
            // call and get no KHBS call.
            fileIndex = "200_01_CDKT_HN";
            idxVer = "226";
            idxKHBS = "243";
            WinFnProcess.ConverDataVersion200_HN_CDKT(fileIndex, idxVer, idxKHBS);

            fileIndex = "200_02_SXKD_HN";
            idxVer = "226";
            idxKHBS = "243";
            WinFnProcess.ConverDataVersion200_HN_HDSXKD(fileIndex, idxVer, idxKHBS);

            fileIndex = "200_03_LCTTTT_HN~200_04_LCTTGT_HN";
            idxVer = "226";
            idxKHBS = "243";
            WinFnProcess.ConverDataVersion(fileIndex, idxVer, idxKHBS);
            #endregion

            // The longest 03 TNDN list adds the ND132 names and 03_1_MGT_TNDN. As earlier, only
            // the ConverDataVersion list contains KHBS_03_TNDN.
            fileIndex = "03_TNDN~03_1A_TNDN~03_1B_TNDN~03_1C_TNDN~03_2A_TNDN~03_2B_TNDN~03_3A_TNDN~03_3B_TNDN~03_3C_TNDN~03_4_TNDN~03_5_TNDN~03_6_TNDN~03_7_TNDN~03_8_TNDN~03_9_TD_TNDN~03_02_TNDN~03_01_ND20_TNDN~03_02_ND20_TNDN~03_03_ND20_TNDN~03_04_ND20_TNDN~03_01_ND132_TNDN~03_02_ND132_TNDN~03_03_ND132_TNDN~03_04_ND132_TNDN~03_1_MGT_TNDN~KHBS_03_TNDN";
            idxVer = "239";
            idxKHBS = "245";
            WinFnProcess.ConverDataVersion(fileIndex, idxVer, idxKHBS);
            fileIndex = "03_TNDN~03_1A_TNDN~03_1B_TNDN~03_1C_TNDN~03_2A_TNDN~03_2B_TNDN~03_3A_TNDN~03_3B_TNDN~03_3C_TNDN~03_4_TNDN~03_5_TNDN~03_6_TNDN~03_7_TNDN~03_8_TNDN~03_9_TD_TNDN~03_02_TNDN~03_01_ND20_TNDN~03_02_ND20_TNDN~03_03_ND20_TNDN~03_04_ND20_TNDN~03_01_ND132_TNDN~03_02_ND132_TNDN~03_03_ND132_TNDN~03_04_ND132_TNDN~03_1_MGT_TNDN";
            idxVer = "239";
            idxKHBS = "245";
            WinFnProcess.ConverDataVersionKHBS(fileIndex, idxVer, idxKHBS);

            // The same call with the same version is applied to the three VTNN TT80 appendices.
            WinFnProcess.FixPhuLucVTNN("01_1_VTNN_TT80", "251");
            WinFnProcess.FixPhuLucVTNN("01_2_VTNN_TT80", "251");
            WinFnProcess.FixPhuLucVTNN("01_3_VTNN_TT80", "251");

            // The same pair of text values, an old one and a new one, is passed for each of the
            // three 05 QTT TT80 files of version 279.
            WinFnProcess.Fix05QTTSuaDuLieu("05_1_QTT_TNCN_TT80", "279", "###Thẻ CCCD###", "###Thẻ CCCD/Số định danh cá nhân###");
            WinFnProcess.Fix05QTTSuaDuLieu("05_2_QTT_TNCN_TT80", "279", "###Thẻ CCCD###", "###Thẻ CCCD/Số định danh cá nhân###");
            WinFnProcess.Fix05QTTSuaDuLieu("05_3_QTT_TNCN_TT80", "279", "###Thẻ CCCD###", "###Thẻ CCCD/Số định danh cá nhân###");

            WinFnProcess.ReplaceDataFileDSNopThayTNCN("Ds_tien_nop_TNCN");
            #endregion

            // Runs the ND92 conversion group and the remaining general adjustments before
            // ReplaceDataFile.xml is applied.
            convertDL_MGT_ND92();
            WinFnProcess.FixDataFile_01_6_CSSX_GTGT_TT80();
            WinFnProcess.ConvertDataCommon();

            WinFnProcess.FixDataFile_03_8_TNDN_TT80();
            WinFnProcess.FixDataFile_01_DNHUY();

            try
            {
                // Text replacements listed in ReplaceDataFile.xml, read from HTKKConfig.APPPATH
                // rather than INTERFACE_INI; the loop is skipped when that file does not exist.
                string xmlPath = HTKKConfig.APPPATH + "\\ReplaceDataFile.xml";
                XmlDocument xmlDoc = new XmlDocument();
                if (System.IO.File.Exists(xmlPath))
                {
                    xmlDoc.Load(xmlPath);
                    XmlNodeList xmlNodes = xmlDoc.GetElementsByTagName("Item");
                    foreach (XmlNode itemNode in xmlNodes)
                    {
                        // DataFileName, VersionXml, ConvertType, TxtOld and TxtNew are required,
                        // and a missing one stops the loop through the catch below. TablePath
                        // defaults to an empty string and VersionApp to -1.
                        string dataFileName = itemNode.Attributes["DataFileName"].Value;
                        string verXml = itemNode.Attributes["VersionXml"].Value;
                        string convertType = itemNode.Attributes["ConvertType"].Value;
                        string tablePath = ((itemNode.Attributes["TablePath"] != null) ? itemNode.Attributes["TablePath"].Value : "");
                        string txtOld = itemNode.Attributes["TxtOld"].Value;
                        string txtNew = itemNode.Attributes["TxtNew"].Value;
                        int verApp = ((itemNode.Attributes["VersionApp"] != null) ? Convert.ToInt32(itemNode.Attributes["VersionApp"].Value) : -1);
                        WinFnProcess.ReplaceDataFileCommon(dataFileName, verXml, convertType, verApp, tablePath, txtOld, txtNew);
                    }
                }


            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            // Each combo is filled only when its source has entries. When Map.xml yields no
            // entries, DropLoaiToKhai stays empty and no file table is read here.
            if (dicSacThue.Count > 0)
            {
                LoadDropSacThue(dicSacThue);
            }
            if (dictData.Count > 0)
            {
                LoadDropLoaiToKhai(dictData);
                // Cleared after the first fill, so later refills omit the "-1" entry unless
                // DropSacThue_SelectedIndexChanged sets the flag again.
                isFisrtLoad = false;
                ListDataTableFile = HTKKFile.GetDataTableFilesInDirectory(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
            }
        }

        /// <summary>
        /// Runs the first search with whatever range the period control holds. It needs
        /// DropLoaiToKhai to have a selection and panelLoadControls to hold at least one control,
        /// and nothing here catches an exception.
        /// </summary>
        private void frmTraCuuToKhai_Load(object sender, EventArgs e)
        {
            DropSacThue.Select();
            Control ctl = panelLoadControls.Controls[0];
            Control txtBegin = FormProcess.FindControl(panelLoadControls.Controls[0], "txtBegin");
            Control txtEnd = FormProcess.FindControl(panelLoadControls.Controls[0], "txtEnd");
            // Gives the loaded period boxes tab indexes after the combos' 1 and 2.
            txtBegin.TabIndex = 4;
            txtEnd.TabIndex = 5;
            Control txtLanXuatBan = FormProcess.FindControl(panelLoadControls.Controls[0], "txtLanXuatBan");
            String beginValue = txtBegin == null ? string.Empty : txtBegin.Text;
            String endValue = txtEnd == null ? string.Empty : txtEnd.Text;
            String lan = txtLanXuatBan == null ? string.Empty : txtLanXuatBan.Text;
            // The bound Key of the selected entry. "-1" is not a dictData key, so LoadGridView
            // then searches every entry.
            var temp = DropLoaiToKhai.SelectedValue.ToString();
            LoadGridView(temp, beginValue, endValue, lan);
        }

        /// <summary>
        /// Binds DropSacThue to a new dictionary that starts with "-1" and continues with each
        /// group's text before '$'. For example, the value "Name$01;02" is shown as "Name". A
        /// duplicate key makes Add throw; the exception is only logged and the combo stays unbound.
        /// </summary>
        private void LoadDropSacThue(Dictionary<string, string> data)
        {
            try
            {
                DropSacThue.Items.Clear();
                Dictionary<string, string> comboSource = new Dictionary<string, string>();
                comboSource.Add("-1", "Tất cả");
                DropSacThue.Items.Add(new ComboItem<string, string>("Tất cả", "-1"));
                foreach (var values in data)
                {
                    comboSource.Add(values.Key, values.Value.ToString().Split('$')[0]);
                }
                // With ValueMember "Key", SelectedValue returns the dictionary key, which
                // DropSacThue_SelectedIndexChanged looks up in dicSacThue.
                DropSacThue.DataSource = new System.Windows.Forms.BindingSource(comboSource, null);
                DropSacThue.DisplayMember = "Value";
                DropSacThue.ValueMember = "Key";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);

            }
        }

        /// <summary>
        /// Rebinds DropLoaiToKhai to the entry keys and their Caption, with a leading "-1" entry
        /// only while isFisrtLoad is true. Clearing DataSource first lets Items be cleared.
        /// Rebinding selects the first entry, which raises DropLoaiToKhai_SelectedIndexChanged and
        /// so reloads the period control and the grid.
        /// </summary>
        private void LoadDropLoaiToKhai(Dictionary<string, HTKKTraCuuInfo> data)
        {
            try
            {
                DropLoaiToKhai.DataSource = null;
                DropLoaiToKhai.Items.Clear();
                Dictionary<string, string> comboSource = new Dictionary<string, string>();
                // With no entries nothing is bound, so the combo stays empty and its SelectedValue
                // is null.
                if (data.Count > 0)
                {
                    if (isFisrtLoad)
                    {
                        comboSource.Add("-1", "Tất cả");
                        DropLoaiToKhai.Items.Add(new ComboItem<string, string>("Tất cả", "-1"));
                    }
                    foreach (var values in data)
                    {
                        comboSource.Add(values.Key, values.Value.Caption);
                    }
                    DropLoaiToKhai.DataSource = new System.Windows.Forms.BindingSource(comboSource, null);
                    DropLoaiToKhai.DisplayMember = "Value";
                    DropLoaiToKhai.ValueMember = "Key";
                }
                if (!HTKKFormater.isNullString(strDropTK))
                {
                    DropLoaiToKhai.Items.Add(new ComboItem<string, string>(strDropTK, "-2"));
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);

            }
        }

        /// <summary>
        /// Swallows typed characters, so the selection changes only by picking from the list.
        /// </summary>
        private void DropLoaiToKhai_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Rebuilds the period-entry control for the chosen entry, seeds a default range, then runs
        /// a search. Keys not in dictData, such as "-1", get the control mapped under "Y" and no
        /// default range from loadKyTraCuu.
        /// </summary>
        private void DropLoaiToKhai_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                String skhh = "";
                String toKhaiID = "";
                if (DropLoaiToKhai.SelectedValue != null)
                {
                    String idx = DropLoaiToKhai.SelectedValue.ToString();

                    bool isShowKy = true;
                    if (dictData.ContainsKey(idx))
                    {
                        HTKKTraCuuInfo traCuuInfo = dictData[idx];
                        toKhaiID = traCuuInfo.ID;
                        skhh = traCuuInfo.LoaiTK;
                        // An entry whose Day, Month and Year are all "0" has no period. Below, its
                        // range boxes are filled with the fixed values 1990 and 2220 and hidden.
                        if (traCuuInfo.Day == "0" && traCuuInfo.Month == "0" && traCuuInfo.Year == "0") isShowKy = false;
                        // Loads the control mapped for the entry's LoaiTK. A LoaiTK missing from
                        // WinSettings.DictMapCotrols makes the indexer throw, and the handler only
                        // logs it.
                        FormProcess.LoadUserControl(panelLoadControls, WinSettings.DictMapCotrols[traCuuInfo.LoaiTK], null);

                        // Because of the trailing ';', Regex.Split leaves an empty last element,
                        // which never equals a non-empty ID. A match adds a UcLanXuatBan control
                        // at the bottom of the panel, so the panel then holds two controls. With
                        // two controls present, btnTraCuu_Click looks for txtLanXuatBan in the
                        // second one.
                        string[] arrayToKhaiAns = Regex.Split("40;402;08;082;42;44;", ";");
                        for (int i = 0; i < arrayToKhaiAns.Length; i++)
                        {
                            if (arrayToKhaiAns[i].Equals(traCuuInfo.ID))
                            {
                                // The type is created by name from the HTKK assembly. GetType is
                                // called with throwOnError and ignoreCase both true, so a missing
                                // type throws instead of returning null.
                                Assembly thisExe = System.Reflection.Assembly.Load("HTKK");
                                Type lanXuatBanType = thisExe.GetType("HTKK.UcLanXuatBan", true, true);
                                UserControl lanXuatBanControl = (UserControl)Activator.CreateInstance(lanXuatBanType);
                                lanXuatBanControl.Dock = DockStyle.Bottom;
                                panelLoadControls.Controls.Add(lanXuatBanControl);
                                break;
                            }
                        }
                    }
                    else
                    {
                        FormProcess.LoadUserControl(panelLoadControls, WinSettings.DictMapCotrols["Y"], null);
                    }
                    // Seeds the range boxes with a one-year default for the entry's period kind;
                    // this is skipped when skhh is empty.
                    if (!HTKKFormater.isNullString(skhh)) loadKyTraCuu(skhh);

                    // SetDisplayKy changes only the direct children of the period control.
                    if (!isShowKy)
                    {
                        SetValueControlByName("1990", "txtBegin", panelLoadControls.Controls[0]);
                        SetValueControlByName("2220", "txtEnd", panelLoadControls.Controls[0]);
                        SetDisplayKy(panelLoadControls.Controls[0], false);
                    }
                    else
                    {
                        SetDisplayKy(panelLoadControls.Controls[0], true);
                    }
                    // Entry ID "P7" always has its period boxes hidden, even when it has a period,
                    // but the seeded range still goes into the search.
                    if (toKhaiID == "P7")
                    {
                        SetDisplayKy(panelLoadControls.Controls[0], false);
                    }
                    // Stored for validation in btnTraCuu_Click. It stays empty for keys not in
                    // dictData, so a "-2" key falls to the default integer comparison there.
                    loaiKyKeKhai = skhh;
                    Control ctl = panelLoadControls.Controls[0];
                    Control txtBegin = FormProcess.FindControl(panelLoadControls.Controls[0], "txtBegin");
                    Control txtEnd = FormProcess.FindControl(panelLoadControls.Controls[0], "txtEnd");
                    Control txtLanXuatBan = FormProcess.FindControl(panelLoadControls.Controls[0], "txtLanXuatBan");
                    String beginValue = txtBegin == null ? string.Empty : txtBegin.Text;
                    String endValue = txtEnd == null ? string.Empty : txtEnd.Text;
                    String lan = txtLanXuatBan == null ? string.Empty : txtLanXuatBan.Text;
                    var temp = DropLoaiToKhai.SelectedValue.ToString();
                    LoadGridView(temp, beginValue, endValue, lan);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);

            }
        }

        /// <summary>
        /// Lists the data files of one entry, or of every dictData entry when loaiToKhai is not a
        /// key (for example "-1"). It keeps those whose dates all lie in the range and whose
        /// LanXuatBan matches lan when lan is given, numbers them, fills the two amount columns
        /// from each file's XML and binds the table. A failed amount lookup is logged and that row
        /// keeps its text. Any other error is logged before the grid is rebound.
        /// </summary>
        public void LoadGridView(string loaiToKhai, string beginValue, string endValue, string lan)
        {
            int stt = 0;
            try
            {
                Dictionary<string, HTKKTraCuuInfo> dataTemp = new Dictionary<string, HTKKTraCuuInfo>();
                if (dictData.ContainsKey(loaiToKhai))
                {
                    dataTemp.Add(loaiToKhai, dictData[loaiToKhai]);
                }
                else
                {
                    // Uses dictData itself rather than a copy.
                    dataTemp = dictData;
                }
                // Reread on every search, so files added, converted or deleted since the last call
                // are listed.
                ListDataTableFile = HTKKFile.GetDataTableFilesInDirectory(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                List<HTKKTraCuuInfo> listDataFileSelect = HTKKFactory.GetInstanceHTKKTraCuu().GetListDataSelect(ListDataTableFile, dataTemp);
                // Sorts the list in place by first date; see orderByListDataFile.
                orderByListDataFile(listDataFileSelect);
                listDataFileResult = new List<HTKKTraCuuInfo>();
                for (int i = 0; i < listDataFileSelect.Count; i++)
                {
                    HTKKTraCuuInfo infoTK = listDataFileSelect[i];
                    Boolean isCheck = true;
                    // An entry passes only if every one of its dates passes. An entry with no
                    // dates skips this loop and is always kept.
                    for (int j = 0; j < infoTK.ListDateNumber.Count; j++)
                    {
                        String beginTemp = beginValue;
                        String endTemp = endValue;
                        // For quarter entries, a "q/yyyy" range is widened to real dates. Begin
                        // "2/2023" becomes GetNgayDauQuy(2, 2023) and end "3/2023" becomes
                        // GetNgayCuoiQuy(3, 2023), both formatted as dd/MM/yyyy.
                        if (infoTK.KieuKy == "Q" && beginValue.IndexOf("/") > -1 && endValue.IndexOf("/") > -1)
                        {
                            String[] dateBeginArray = beginValue.Split('/');
                            beginTemp = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(dateBeginArray[0]), ConvertHelpers.ConvertToInt(dateBeginArray[1])).ToString("dd/MM/yyyy");
                            String[] dateEndArray = endValue.Split('/');
                            endTemp = GeneralFunctions.GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(dateEndArray[0]), ConvertHelpers.ConvertToInt(dateEndArray[1])).ToString("dd/MM/yyyy");
                        }
                        else if (infoTK.KieuKy == "K" && beginValue.IndexOf("/") > -1 && endValue.IndexOf("/") > -1)
                        {
                            String[] dateBeginArray = beginValue.Split('/');
                            beginTemp = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(dateBeginArray[0]) * 2 - 1, ConvertHelpers.ConvertToInt(dateBeginArray[1])).ToString("dd/MM/yyyy");
                            String[] dateEndArray = endValue.Split('/');
                            endTemp = GeneralFunctions.GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(dateEndArray[0]) * 2, ConvertHelpers.ConvertToInt(dateEndArray[1])).ToString("dd/MM/yyyy");
                        }
                        // Any date before the begin bound or after the end bound excludes the
                        // entry. The two HTKKFormater helpers turn the range strings into numbers
                        // comparable with ListDateNumber, for the start and the end of the range
                        // respectively.
                        if (infoTK.ListDateNumber[j] < HTKKFormater.FormatStringToDateNumberBegin(beginTemp) || infoTK.ListDateNumber[j] > HTKKFormater.FormatStringToDateNumberEnd(endTemp))
                        {
                            isCheck = false;
                            break;
                        }
                        // A non-empty lan must equal the entry's LanXuatBan exactly. This test
                        // sits inside the date loop, so it is not applied to entries without
                        // dates.
                        if (!HTKKFormater.isNullString(lan) && lan != infoTK.LanXuatBan)
                        {
                            isCheck = false;
                            break;
                        }
                    }
                    if (isCheck)
                    {
                        // STT is 1-based and follows the order of listDataFileResult, so the row
                        // with STT n is element n-1; btnOpen_Click depends on this. CheckValue
                        // starts as the string "false", the value the checkbox handlers compare
                        // against.
                        stt++;
                        infoTK.STT = stt.ToString();
                        infoTK.CheckValue = "false";
                        listDataFileResult.Add(infoTK);
                    }
                }
                // The ThueKhauTru and ThuePhaiNop columns arrive holding a Cell Path or nothing.
                // The loop below replaces each path with the formatted Value of that cell in the
                // row's data file.
                DataTable tableResult = HTKKFactory.GetInstanceHTKKTraCuu().GetDataTable(listDataFileResult);
                DataRow[] arrDataRows = tableResult.Select();
                for (int i = 0; i < arrDataRows.Length; i++)
                {
                    DataRow dr = arrDataRows[i];
                    try
                    {
                        if (!string.IsNullOrEmpty(dr["ThueKhauTru"].ToString()) || !string.IsNullOrEmpty(dr["ThuePhaiNop"].ToString()))
                        {
                            XmlDocument xmlDocument = new XmlDocument();
                            // The file is read from the taxpayer folder by the row's FileName.
                            // When the file is missing, both columns keep the text they came with.
                            string pathData = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + dr["FileName"].ToString();
                            if (File.Exists(pathData))
                            {
                                xmlDocument.LoadXml(HTKKFile.LoadFile(pathData));
                                if (!string.IsNullOrEmpty(dr["ThueKhauTru"].ToString()))
                                {
                                    // The path is inserted into the XPath literal as it stands.
                                    // Only the first matching Cell is used, and a cell without a
                                    // Value attribute leaves the column unchanged.
                                    XmlNodeList xmlNodeListKhauTru = xmlDocument.SelectNodes("/Sections/Section/Cells/Cell[@Path='" + dr["ThueKhauTru"].ToString() + "']");
                                    if (xmlNodeListKhauTru.Count != 0 && xmlNodeListKhauTru[0].Attributes["Value"] != null)
                                    {
                                        // el-GR groups thousands with '.', and "0,0" forces at
                                        // least two digits. So 1234567 gives "1.234.567", and 5
                                        // gives "05", which the next line trims to "5". 0 gives
                                        // "00" and then "0". -5 gives "-05", which becomes "(5)",
                                        // and -1234 gives "-1.234", which becomes "(1.234)".
                                        CultureInfo ci = CultureInfo.CreateSpecificCulture("el-GR");
                                        string vl = xmlNodeListKhauTru[0].Attributes["Value"].Value;
                                        vl = String.Format(ci, "{0:0,0}", ConvertHelpers.ConvertToDouble1(vl));
                                        if (vl.Length <= 2 && vl.IndexOf("0") == 0) vl = vl.Substring(1);
                                        if (vl.Length <= 3 && (vl.IndexOf("-0") == 0 || vl.IndexOf("(0") == 0)) vl = "(" + vl.Substring(2) + ")";
                                        if (vl.IndexOf("-") == 0) vl = "(" + vl.Substring(1) + ")";
                                        dr["ThueKhauTru"] = vl;
                                    }
                                }
                                if (!string.IsNullOrEmpty(dr["ThuePhaiNop"].ToString()))
                                {
                                    XmlNodeList xmlNodeListThuePhaiNop = xmlDocument.SelectNodes("/Sections/Section/Cells/Cell[@Path='" + dr["ThuePhaiNop"].ToString() + "']");
                                    if (xmlNodeListThuePhaiNop.Count != 0 && xmlNodeListThuePhaiNop[0].Attributes["Value"] != null)
                                    {
                                        // Same formatting as the ThueKhauTru value above.
                                        CultureInfo ci = CultureInfo.CreateSpecificCulture("el-GR");
                                        string vl = xmlNodeListThuePhaiNop[0].Attributes["Value"].Value;
                                        vl = String.Format(ci, "{0:0,0}", ConvertHelpers.ConvertToDouble1(vl));
                                        if (vl.Length <= 2 && vl.IndexOf("0") == 0) vl = vl.Substring(1);
                                        if (vl.Length <= 3 && (vl.IndexOf("-0") == 0 || vl.IndexOf("(0") == 0)) vl = "(" + vl.Substring(2) + ")";
                                        if (vl.IndexOf("-") == 0) vl = "(" + vl.Substring(1) + ")";
                                        dr["ThuePhaiNop"] = vl;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                    }
                }
                // AcceptChanges marks the rewritten amounts as unchanged before binding. With
                // AutoGenerateColumns off, only the designer columns appear, matched by
                // DataPropertyName.
                tableResult.AcceptChanges();
                grv_listTable.AutoGenerateColumns = false;
                grv_listTable.DataSource = tableResult;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);

            }
        }

        /// <summary>
        /// Validates the typed range according to the selected entry and loaiKyKeKhai, then
        /// searches. On the first failure it shows a frmMessage with a message code and focuses the
        /// offending box. When the panel holds two controls, the edition box is taken from the
        /// second one.
        /// </summary>
        private void btnTraCuu_Click(object sender, EventArgs e)
        {
            try
            {
                Control ctl = panelLoadControls.Controls[0];
                Control txtBegin = FormProcess.FindControl(panelLoadControls.Controls[0], "txtBegin");
                Control txtEnd = FormProcess.FindControl(panelLoadControls.Controls[0], "txtEnd");
                Control txtLanXuatBan = FormProcess.FindControl(panelLoadControls.Controls[0], "txtLanXuatBan");
                if (panelLoadControls.Controls.Count >= 2)
                    txtLanXuatBan = FormProcess.FindControl(panelLoadControls.Controls[1], "txtLanXuatBan");
                String beginValue = txtBegin == null ? string.Empty : txtBegin.Text;
                String endValue = txtEnd == null ? string.Empty : txtEnd.Text;
                String lan = txtLanXuatBan == null ? string.Empty : txtLanXuatBan.Text;
                var temp = DropLoaiToKhai.SelectedValue.ToString();
                // For "-1", the boxes are checked only for empty text and then for begin not
                // greater than end as integers; ConvertHelpers.ConvertToInt decides what
                // non-numeric text becomes.
                if (temp.Equals("-1"))
                {
                    if (txtBegin != null && string.IsNullOrEmpty(txtBegin.Text.Trim()))
                    {
                        frmMessage f = new frmMessage("0017", "3", "1", "Thông báo");
                        f.ShowDialog();
                        txtBegin.Focus();
                        return;
                    }
                    else if (txtEnd != null && string.IsNullOrEmpty(txtEnd.Text.Trim()))
                    {
                        frmMessage f = new frmMessage("0017", "3", "1", "Thông báo");
                        f.ShowDialog();
                        txtEnd.Focus();
                        return;
                    }
                    else if (ConvertHelpers.ConvertToInt(beginValue) > ConvertHelpers.ConvertToInt(endValue))
                    {
                        frmMessage f = new frmMessage("0093", "3", "1", "Thông báo");
                        f.ShowDialog();
                        txtBegin.Focus();
                        return;
                    }
                }
                else
                {

                    // A box that the loaded control lacks is null, and its empty check is skipped.
                    if (txtBegin != null)
                    {
                        if (string.IsNullOrEmpty(txtBegin.Text.Trim()))
                        {
                            frmMessage f = new frmMessage("0017", "3", "1", "Thông báo");
                            f.ShowDialog();
                            txtBegin.Focus();
                            return;
                        }

                    }
                    if (txtEnd != null)
                    {
                        if (string.IsNullOrEmpty(txtEnd.Text.Trim()))
                        {
                            frmMessage f = new frmMessage("0017", "3", "1", "Thông báo");
                            f.ShowDialog();
                            txtEnd.Focus();
                            return;
                        }
                    }
                    bool isCheck = true;
                    switch (loaiKyKeKhai)
                    {
                        // Monthly ranges are "MM/yyyy". "01/" is prepended so that
                        // ConvertToDateTime sees a full date; for example, "03/2023" becomes
                        // "01/03/2023". The begin date must not be later than the end date.
                        case "M":
                            DateTime beginDate = HTKKFormater.ConvertToDateTime("01/" + beginValue, out isCheck);
                            if (!isCheck)
                            {
                                frmMessage f = new frmMessage("0090", "3", "1", "Thông báo");
                                f.ShowDialog();
                                txtBegin.Focus();
                                return;
                            }
                            DateTime endDate = HTKKFormater.ConvertToDateTime("01/" + endValue, out isCheck);
                            if (!isCheck)
                            {
                                frmMessage f = new frmMessage("0090", "3", "1", "Thông báo");
                                f.ShowDialog();
                                txtEnd.Focus();
                                return;
                            }
                            if (DateTime.Compare(beginDate, endDate) > 0)
                            {
                                frmMessage f = new frmMessage("0097", "3", "1", "Thông báo");
                                f.ShowDialog();
                                txtBegin.Focus();
                                return;
                            }
                            break;
                        // Quarter ranges use the same "01/" prefix, so the quarter number sits
                        // where a month would and must also be 4 or less. For example, "05/2023"
                        // parses as a date but fails the quarter check.
                        case "Q":
                            DateTime beginQ = HTKKFormater.ConvertToDateTime("01/" + beginValue, out isCheck);
                            if (!isCheck)
                            {
                                frmMessage f = new frmMessage("0456", "3", "1", "Thông báo");
                                f.ShowDialog();
                                txtBegin.Focus();
                                return;
                            }
                            string[] arrMonthBegin = beginValue.Split('/');
                            if (ConvertHelpers.ConvertToInt(arrMonthBegin[0]) > 4)
                            {
                                frmMessage f = new frmMessage("0091", "3", "1", "Thông báo");
                                f.ShowDialog();
                                txtBegin.Focus();
                                return;
                            }
                            DateTime endQ = HTKKFormater.ConvertToDateTime("01/" + endValue, out isCheck);
                            if (!isCheck)
                            {
                                frmMessage f = new frmMessage("0456", "3", "1", "Thông báo");
                                f.ShowDialog();
                                txtEnd.Focus();
                                return;
                            }
                            string[] arrMonthEnd = endValue.Split('/');
                            if (ConvertHelpers.ConvertToInt(arrMonthEnd[0]) > 4)
                            {
                                frmMessage f = new frmMessage("0091", "3", "1", "Thông báo");
                                f.ShowDialog();
                                txtEnd.Focus();
                                return;
                            }
                            if (DateTime.Compare(beginQ, endQ) > 0)
                            {
                                frmMessage f = new frmMessage("0098", "3", "1", "Thông báo");
                                f.ShowDialog();
                                txtBegin.Focus();
                                return;
                            }
                            break;
                        // The day-based kinds take the full date exactly as typed.
                        case "D":
                        case "D_D":
                        case "D_Y":
                            DateTime beginDay = HTKKFormater.ConvertToDateTime(beginValue, out isCheck);
                            if (!isCheck)
                            {
                                frmMessage f = new frmMessage("0071", "3", "1", "Thông báo");
                                f.ShowDialog();
                                txtBegin.Focus();
                                return;
                            }
                            DateTime endDay = HTKKFormater.ConvertToDateTime(endValue, out isCheck);
                            if (!isCheck)
                            {
                                frmMessage f = new frmMessage("0071", "3", "1", "Thông báo");
                                f.ShowDialog();
                                txtEnd.Focus();
                                return;
                            }
                            if (DateTime.Compare(beginDay, endDay) > 0)
                            {
                                frmMessage f = new frmMessage("0309", "3", "1", "Thông báo");
                                f.ShowDialog();
                                txtBegin.Focus();
                                return;
                            }
                            break;
                        // Other kinds, including yearly and an empty loaiKyKeKhai, compare the two
                        // texts as integers, for example "2022" against "2023".
                        default:
                            if (ConvertHelpers.ConvertToInt(beginValue) > ConvertHelpers.ConvertToInt(endValue))
                            {
                                frmMessage f = new frmMessage("0093", "3", "1", "Thông báo");
                                f.ShowDialog();
                                txtBegin.Focus();
                                return;
                            }
                            break;
                    }
                }

                // Reached only when every check for the chosen branch has passed.
                LoadGridView(temp, beginValue, endValue, lan);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Opens the highlighted row. It rebuilds WinSettings.TTPeriodInfo from the matching
        /// listDataFileResult entry and points WinSettings at that entry's menu node. The node may
        /// then be swapped for the version the file was saved with, and control passes to
        /// WinFnProcess.OpenToKhai. These WinSettings fields are global, so each must be set before
        /// OpenToKhai reads it. Nothing happens when no cell is selected.
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            try
            {
                if (grv_listTable.SelectedCells.Count > 0)
                {
                    // The selected cells are read by position: index 0 is taken as STT and index 3
                    // as FileName.
                    String fileName = grv_listTable.SelectedCells[3].Value.ToString();
                    // STT minus one indexes listDataFileResult, matching the numbering set in
                    // LoadGridView; STT "3" gives element 2.
                    HTKKTraCuuInfo resultChecked = listDataFileResult[int.Parse(grv_listTable.SelectedCells[0].Value.ToString()) - 1];
                    WinSettings.TTPeriodInfo = GetPeriodInfo(resultChecked, fileName);
                    // The lookup uses the two-character menuID from GetPeriodInfo. With no
                    // matching node, xml[0] is null and the attribute reads below throw, which is
                    // only logged.
                    XmlNodeList xml = WinSettings.xmlDocMenu.SelectNodes("/Root/Menu[@ID='" + WinSettings.TTPeriodInfo.menuID + "']");
                    WinSettings.xmlMenuNode = (XmlNode)xml[0];
                    WinSettings.MenuID = WinSettings.TTPeriodInfo.menuID;
                    WinSettings.ToKhaiInfo.NopTheoTinhCQT = resultChecked.NopTheoTinhCQT;
                    WinSettings.KieuKy = WinSettings.xmlMenuNode.Attributes["KieuKy"] == null ? "" : WinSettings.xmlMenuNode.Attributes["KieuKy"].Value;
                    // Only when the entry records NopTheoTinhCQT are the authority code and name
                    // fields on both HTKKHeaderInfo and TTinChung overwritten from the period
                    // info; the QuanLy values go into the NoiNop fields.
                    if (!string.IsNullOrEmpty(WinSettings.ToKhaiInfo.NopTheoTinhCQT))
                    {
                        WinSettings.HTKKHeaderInfo.maCQTCapCuc = WinSettings.TTPeriodInfo.maCQTCapCuc;
                        WinSettings.HTKKHeaderInfo.tenCQTCapCuc = WinSettings.TTPeriodInfo.tenCQTCapCuc;
                        WinSettings.HTKKHeaderInfo.maCQTNoiNop = WinSettings.TTPeriodInfo.maCQTQuanLy;
                        WinSettings.HTKKHeaderInfo.tenCQTNoiNop = WinSettings.TTPeriodInfo.tenCQTQuanLy;
                        WinSettings.TTinChung.maCQTCapCuc = WinSettings.TTPeriodInfo.maCQTCapCuc;
                        WinSettings.TTinChung.tenCQTCapCuc = WinSettings.TTPeriodInfo.tenCQTCapCuc;
                        WinSettings.TTinChung.maCQTNoiNop = WinSettings.TTPeriodInfo.maCQTQuanLy;
                        WinSettings.TTinChung.tenCQTNoiNop = WinSettings.TTPeriodInfo.tenCQTQuanLy;
                    }

                    // This is a substring test on a ';'-separated list, so menuID "66" matches.
                    // For these IDs, Nam becomes the StartDate year of whichever menu node version
                    // equals the file's VersionXML. If neither the current node nor the one chosen
                    // by checkVersionEffectByVerXml matches, Nam keeps the file's year.
                    if (("66;67;09;10;60;61;G2;").IndexOf(WinSettings.TTPeriodInfo.menuID) > -1)
                    {
                        DateTime effDate;
                        String xmlVersionNew;
                        effDate = GeneralFunctions.getDateEffectByAttributes(WinSettings.xmlMenuNode, "StartDate");
                        // VersionXML is compared without dots; "2.4.0" becomes "240".
                        xmlVersionNew = WinSettings.xmlMenuNode.Attributes["VersionXML"] == null ? "" : WinSettings.xmlMenuNode.Attributes["VersionXML"].Value.Replace(".", "");
                        if (WinSettings.TTPeriodInfo.VersionXML == xmlVersionNew)
                        {
                            WinSettings.TTPeriodInfo.Nam = effDate.ToString("yyyy");
                        }
                        else
                        {
                            // The ref argument can replace WinSettings.xmlMenuNode, so StartDate
                            // and VersionXML are read again afterwards.
                            bool rt = GeneralFunctions.checkVersionEffectByVerXml(ref WinSettings.xmlMenuNode, WinDoWorkEvent.getMenuNode(WinSettings.TTPeriodInfo.menuID), WinSettings.TTPeriodInfo.VersionXML);
                            effDate = GeneralFunctions.getDateEffectByAttributes(WinSettings.xmlMenuNode, "StartDate");
                            xmlVersionNew = WinSettings.xmlMenuNode.Attributes["VersionXML"] == null ? "" : WinSettings.xmlMenuNode.Attributes["VersionXML"].Value.Replace(".", "");
                            if (WinSettings.TTPeriodInfo.VersionXML == xmlVersionNew)
                            {
                                WinSettings.TTPeriodInfo.Nam = effDate.ToString("yyyy");
                            }
                        }

                    }
                    else
                    {
                        // Other IDs choose the node version from the period's dates instead, again
                        // through the ref argument.
                        bool rt = GeneralFunctions.checkVersionDateEffect(ref WinSettings.xmlMenuNode, WinSettings.TTPeriodInfo, WinDoWorkEvent.getMenuNode(WinSettings.TTPeriodInfo.menuID));
                    }

                    // Already-declared sheets are looked up by the extended data file name for
                    // this period.
                    string dataFileNameEx = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);
                    WinSettings.DicSheet = WinFnProcess.GetPhuLucDaKeKhai(true, dataFileNameEx);

                    if (WinSettings.xmlMenuNode.Attributes["Class"] != null && WinSettings.xmlMenuNode.Attributes["VersionXML"] != null)
                    {
                        // The class name is Class + HTKKConfig.APP_PREFIX + VersionXML without
                        // dots; Class "X" with VersionXML "2.4.0" gives "X" + prefix + "240".
                        // InstanceClass is left unchanged when either attribute is missing.
                        String versionClass = WinSettings.xmlMenuNode.Attributes["Class"].Value + HTKKConfig.APP_PREFIX + WinSettings.xmlMenuNode.Attributes["VersionXML"].Value.Replace(".", "");
                        if (versionClass.Length > 0) WinSettings.InstanceClass = WinDoWorkEvent.GetInstance(versionClass);
                    }

                    // Sets the host's child panel before OpenToKhai opens the file.
                    WinSettings.myHTKKSystems.frmChild = WinSettings.myHTKKSystems.panelPeriod;
                    WinFnProcess.OpenToKhai(this, null, false, WinSettings.TTPeriodInfo);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);

            }
        }

        /// <summary>
        /// After a confirmation, deletes each checked row's file together with the sibling files of
        /// the other sheets of its menu entry, then reruns the current search. A row counts as
        /// checked only when its checkbox cell holds the text "True". When none is checked, a plain
        /// message box is shown instead. Only names that exist in the taxpayer folder are deleted.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                frmMessage f = new frmMessage("0094", "2", "2", "Thông báo");
                f.ShowDialog();
                // Stops when the user does not answer yes.
                if (!f.Yes)
                {
                    return;
                }
                Boolean isChecked = false;
                // This first pass only decides whether any row is checked; the second pass
                // collects the file names.
                foreach (DataGridViewRow dr in grv_listTable.Rows)
                {
                    if (dr.Cells[1].Value != null && dr.Cells[1].Value.ToString() == "True")
                    {
                        isChecked = true;
                        break;
                    }
                }
                if (isChecked)
                {
                    Dictionary<string, string> listDataKHBS = new Dictionary<string, string>();
                    foreach (DataGridViewRow dr in grv_listTable.Rows)
                    {
                        if (dr.Cells[1].Value != null && dr.Cells[1].Value.ToString() == "True")
                        {
                            // Cells[3] is FileName and DataFile is the entry's base data file
                            // name. The file name is split around it into a prefix and a suffix:
                            // "bs1_" + DataFile + "_2023_240.xml" gives "bs1_" and
                            // "_2023_240.xml".
                            string strData = dr.Cells[3].Value.ToString();
                            string[] arrData = new string[2];
                            List<string> listVersionData = new List<string>();
                            string fileName = dr.Cells["DataFile"].Value.ToString();
                            if (strData.IndexOf(fileName) > -1) arrData = Regex.Split(strData, fileName);
                            // A 3- or 4-character ID is cut to its first two characters ("011" or
                            // "0111" gives "01"), the same menu ID that GetPeriodInfo derives.
                            string id = dr.Cells[2].Value.ToString().Trim();
                            if (id.Length == 3) id = id.Substring(0, id.Length - 1);
                            if (id.Length == 4) id = id.Substring(0, id.Length - 2);
                            XmlNodeList xml = WinSettings.xmlDocMenu.SelectNodes("/Root/Menu[@ID='" + id + "']");
                            XmlNode xmlMyNode = (XmlNode)xml[0];
                            XmlDocument xmltemp = new XmlDocument();
                            // A copy of the menu node is loaded so that its Sheet descendants can
                            // be listed.
                            xmltemp.LoadXml(xmlMyNode.OuterXml);
                            XmlNodeList xmlNodeList = xmltemp.GetElementsByTagName("Sheet");
                            foreach (XmlNode node in xmlNodeList)
                            {
                                // For a "bs" prefix and a sheet whose DataFile contains KHBS, the
                                // suffix's "_<VersionXML without dots>.xml" is also swapped for
                                // "_<VersionKHBS without dots>.xml". For example, "_240.xml"
                                // becomes "_250.xml" when VersionKHBS is "2.5.0".
                                if (arrData[0].StartsWith("bs") && node.Attributes["DataFile"] != null && node.Attributes["DataFile"].Value.IndexOf("KHBS") > -1)
                                {
                                    String xmlVerOld = "_" + (xmlMyNode.Attributes["VersionXML"] == null ? "" : xmlMyNode.Attributes["VersionXML"].Value).Replace(".", "") + ".xml";
                                    String xmlKHBSVerOld = "_" + (xmlMyNode.Attributes["VersionKHBS"] == null ? "" : xmlMyNode.Attributes["VersionKHBS"].Value).Replace(".", "") + ".xml";
                                    // Keyed by file name, so a file reached from several rows or
                                    // sheets is collected once.
                                    HTKKFile.AddOrUpdateDicStr(listDataKHBS, arrData[0].ToString() + node.Attributes["DataFile"].Value + arrData[1].Replace(xmlVerOld, xmlKHBSVerOld), dr.Cells[2].Value.ToString());
                                }
                                else
                                {
                                    // A sheet without a DataFile attribute contributes a name with
                                    // "#####" in the middle; names are deleted only when
                                    // File.Exists finds them.
                                    String dataFileName = node.Attributes["DataFile"] == null ? "#####" : node.Attributes["DataFile"].Value;
                                    HTKKFile.AddOrUpdateDicStr(listDataKHBS, arrData[0].ToString() + dataFileName + arrData[1], dr.Cells[2].Value.ToString());
                                }
                            }
                        }
                    }
                    // With no names collected, the grid is not refreshed.
                    if (listDataKHBS.Count > 0)
                    {
                        foreach (var kv in listDataKHBS)
                        {
                            if (File.Exists(HTKKConfig.DATAFILES + @"\" + WinSettings.HTKKHeaderInfo.mst + @"\" + kv.Key))
                            {
                                HTKKFile.DeleteFile(HTKKConfig.DATAFILES + @"\" + WinSettings.HTKKHeaderInfo.mst + @"\" + kv.Key);
                            }
                        }
                        // The refresh reads the range boxes of the first panel control only.
                        Control ctl = panelLoadControls.Controls[0];

                        Control txtBegin = FormProcess.FindControl(panelLoadControls.Controls[0], "txtBegin");
                        Control txtEnd = FormProcess.FindControl(panelLoadControls.Controls[0], "txtEnd");
                        Control txtLanXuatBan = FormProcess.FindControl(panelLoadControls.Controls[0], "txtLanXuatBan");
                        String beginValue = txtBegin == null ? string.Empty : txtBegin.Text;
                        String endValue = txtEnd == null ? string.Empty : txtEnd.Text;
                        String lan = txtLanXuatBan == null ? string.Empty : txtLanXuatBan.Text;
                        var temp = DropLoaiToKhai.SelectedValue.ToString();
                        LoadGridView(temp, beginValue, endValue, lan);
                    }
                }
                else
                {
                    MessageBox.Show("Bạn chưa chọn tờ khai."); return;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Clears the host's formName before closing. The designer sets ControlBox to false and
        /// FormBorderStyle to None, so this button is the form's way out.
        /// </summary>
        private void cmdExit_Click(object sender, EventArgs e)
        {
            try
            {
                WinSettings.myHTKKSystems.formName = "";
                Close();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);

            }

        }

        /// <summary>
        /// Returns true when the data file's last node has a Version equal to HTKKConfig.VERSION,
        /// or when HTKKConfig.HISTORY has a folder named after that version. It returns false
        /// otherwise and on any error, such as a missing file or Version attribute.
        /// </summary>
        private Boolean CheckVersion(string fileName)
        {
            try
            {
                Boolean isInstallHTKK = true;
                XmlDocument xmlRowVer = new XmlDocument();
                xmlRowVer.LoadXml(HTKKFile.LoadFile(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileName));
                if (xmlRowVer.LastChild.Attributes["Version"].Value != null)
                {
                    if (xmlRowVer.LastChild.Attributes["Version"].Value != HTKKConfig.VERSION)
                    {
                        if (!Directory.Exists(HTKKConfig.HISTORY + "\\" + xmlRowVer.LastChild.Attributes["Version"].Value))
                        {
                            isInstallHTKK = false;
                        }
                    }
                }
                return isInstallHTKK;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }

        /// <summary>
        /// Copies the search entry's fields into a new HTKKPeriodInfo and applies adjustments keyed
        /// on the full ID. menuID keeps only the first two characters: ID "011" gives menuID "01".
        /// </summary>
        private HTKKPeriodInfo GetPeriodInfo(HTKKTraCuuInfo resultChecked, String fileName)
        {
            HTKKPeriodInfo _TTPeriodInfo = new HTKKPeriodInfo();
            _TTPeriodInfo.menuID = resultChecked.ID;
            if (resultChecked.ID.Length > 2) _TTPeriodInfo.menuID = resultChecked.ID.Substring(0, 2);
            _TTPeriodInfo.Nam = resultChecked.Year;
            _TTPeriodInfo.TuNgay = resultChecked.TuNgay;
            _TTPeriodInfo.DenNgay = resultChecked.DenNgay;
            _TTPeriodInfo.TuThang = resultChecked.TuThang;
            _TTPeriodInfo.DenThang = resultChecked.DenThang;
            _TTPeriodInfo.Thang = resultChecked.Thang;
            _TTPeriodInfo.Quy = resultChecked.Quy;
            _TTPeriodInfo.Ngay = resultChecked.Ngay;
            _TTPeriodInfo.NgayLapKHBS = resultChecked.NgayLapKHBS;
            _TTPeriodInfo.DoanhNghiepHoatDongLienTuc = resultChecked.DoanhNghiepHoatDongLienTuc;
            _TTPeriodInfo.TieuMucHachToanVal = resultChecked.TieuMucHachToan;
            // Both fields get TieuMucHachToan; only ID "99" then replaces NganhNgheKinhDoanh with
            // NganhNgheKD.
            _TTPeriodInfo.NganhNgheKinhDoanh = resultChecked.TieuMucHachToan;
            if (resultChecked.ID == "99")
            {
                _TTPeriodInfo.NganhNgheKinhDoanh = resultChecked.NganhNgheKD;
            }
            _TTPeriodInfo.LanXuatBan = resultChecked.LanXuatBan;
            _TTPeriodInfo.tenCQTQuanLy = resultChecked.tenCQTQuanLy;
            _TTPeriodInfo.maCQTQuanLy = resultChecked.maCQTQuanLy;
            _TTPeriodInfo.KieuKyHoanThue = resultChecked.KieuKyHoanThue;
            _TTPeriodInfo.ThuHo = resultChecked.ThuHo;
            _TTPeriodInfo.MaHSDuAnDT = resultChecked.MaHSDuAnDT;
            // KieuKy is forced to "Y" for IDs "78" and "53" and to "Q" for "A1" and "A3". Other
            // IDs keep the entry's own kind.
            if (resultChecked.ID == "78" || resultChecked.ID == "53") _TTPeriodInfo.KieuKy = "Y";
            else if (resultChecked.ID == "A1" || resultChecked.ID == "A3") _TTPeriodInfo.KieuKy = "Q";
            else _TTPeriodInfo.KieuKy = resultChecked.KieuKy;

            // ID "30" in yearly mode gets a whole-year range; Nam "2023" gives 01/01/2023 to
            // 31/12/2023.
            if (resultChecked.ID == "30" && _TTPeriodInfo.KieuKy == "Y")
            {
                _TTPeriodInfo.TuNgay = "01/01/" + _TTPeriodInfo.Nam;
                _TTPeriodInfo.DenNgay = "31/12/" + _TTPeriodInfo.Nam;
            }
            // ID "301" recorded as D_D is opened as a quarterly period.
            if (resultChecked.ID == "301" && _TTPeriodInfo.KieuKy == "D_D")
            {
                _TTPeriodInfo.KieuKy = "Q";
            }

            _TTPeriodInfo.kyKKhai = resultChecked.KyKeKhai;
            _TTPeriodInfo.LoaiToKhai = resultChecked.LoaiTK;
            _TTPeriodInfo.VersionXML = resultChecked.VersionXML;
            // Removing each key before Add keeps Dictionary.Add from throwing on a key that
            // already exists.
            if ((resultChecked.ID == "631" || resultChecked.ID == "L11") && !HTKKFormater.isNullString(resultChecked.Ngay))
            {
                if (_TTPeriodInfo.dicVar.ContainsKey("CoSoMoiThanhLap")) _TTPeriodInfo.dicVar.Remove("CoSoMoiThanhLap");
                _TTPeriodInfo.dicVar.Add("CoSoMoiThanhLap", "true");
                if (_TTPeriodInfo.dicVar.ContainsKey("NgayThanhLap")) _TTPeriodInfo.dicVar.Remove("NgayThanhLap");
                _TTPeriodInfo.dicVar.Add("NgayThanhLap", resultChecked.Ngay);

            }
            // For menu IDs "47" and "K7", CTDC and LNDC are always set as opposites from the
            // A2_CTDC flag in the entry's dicVar, and NgayChiaCTLN reuses KyKeKhai.
            if (_TTPeriodInfo.menuID == "47" || _TTPeriodInfo.menuID == "K7")
            {
                String rt = "";
                resultChecked.dicVar.TryGetValue("A2_CTDC", out rt);
                if (ConvertHelpers.ConvertToBool(rt))
                {
                    _TTPeriodInfo.CTDC = true;
                    _TTPeriodInfo.LNDC = false;
                }
                else
                {
                    _TTPeriodInfo.CTDC = false;
                    _TTPeriodInfo.LNDC = true;
                }
                _TTPeriodInfo.NgayChiaCTLN = resultChecked.KyKeKhai;
            }
            _TTPeriodInfo.SoLan = resultChecked.Lan;
            _TTPeriodInfo.DonViTinhMa = resultChecked.DonViTinhMa;
            _TTPeriodInfo.DonViTinhTen = resultChecked.DonViTinhTen;
            _TTPeriodInfo.MaTinh = resultChecked.maTinh;
            _TTPeriodInfo.ToChucCNDNVonChuyenNhuong = resultChecked.ToChucCNDNVonChuyenNhuong;
            _TTPeriodInfo.maCQTCapCuc = resultChecked.maCQTCapCuc;
            _TTPeriodInfo.tenCQTCapCuc = resultChecked.tenCQTCapCuc;
            _TTPeriodInfo.TenTinh = resultChecked.tenTinh;
            _TTPeriodInfo.TenXa = resultChecked.tenXa;
            _TTPeriodInfo.MaXa = resultChecked.maXa;

            return _TTPeriodInfo;
        }

        /// <summary>
        /// Clears isEventContent on every change of chkAll, including the change made by
        /// grv_listTable_CellContentClick.
        /// </summary>
        private void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            isEventContent = false;
        }

        /// <summary>
        /// Toggles the checkbox column (index 1) by hand between the texts "True" and "false". It
        /// then sets chkAll to checked only when no row holds "false". Any other text, such as
        /// "False", does not equal "false": it is switched to "false" on click, and in the scan it
        /// does not uncheck chkAll.
        /// </summary>
        private void grv_listTable_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            Boolean unChecked = false;
            isEventContent = true;
            if (e.ColumnIndex == 1 && e.RowIndex >= 0)
            {
                DataGridViewRow dr = grv_listTable.Rows[e.RowIndex];
                if (dr.Cells[e.ColumnIndex].Value.ToString() == "false") dr.Cells[e.ColumnIndex].Value = "True";
                else dr.Cells[e.ColumnIndex].Value = "false";
                foreach (DataGridViewRow dr0 in grv_listTable.Rows)
                {
                    if (dr0.Cells[e.ColumnIndex].Value.ToString() == "false")
                    {
                        unChecked = true;
                        break;
                    }
                }
                if (unChecked) chkAll.Checked = false;
                else chkAll.Checked = true;
            }
        }

        /// <summary>
        /// Writes chkAll's state to every row as "True" or "false", unless isEventContent is set.
        /// On a user click the CheckBox toggles Checked first, which raises CheckedChanged and
        /// clears the flag before Click arrives, so user clicks reach the loops.
        /// </summary>
        private void chkAll_Click(object sender, EventArgs e)
        {
            if (isEventContent) return;
            if (chkAll.Checked)
            {
                foreach (DataGridViewRow dr in grv_listTable.Rows)
                {
                    dr.Cells[1].Value = "True";
                }
            }
            else
            {
                foreach (DataGridViewRow dr in grv_listTable.Rows)
                {
                    dr.Cells[1].Value = "false";
                }
            }
            isEventContent = false;
        }

        private void grv_listTable_CellClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Narrows dictData to the chosen group, or restores the full set for any key not in
        /// dicSacThue, such as "-1". It then refills DropLoaiToKhai and rereads the file table.
        /// </summary>
        private void DropSacThue_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (DropSacThue.SelectedValue != null)
                {
                    String strValue = DropSacThue.SelectedValue.ToString();
                    if (dicSacThue.ContainsKey(strValue))
                    {
                        String strDesc = dicSacThue[strValue];
                        // A description without '$' leaves dictData and DropLoaiToKhai as they
                        // were.
                        if (strDesc.IndexOf('$') == -1) return;
                        strDesc = strDesc.Substring(strDesc.IndexOf('$'));
                        isFisrtLoad = false;
                        dictData = new Dictionary<string, HTKKTraCuuInfo>();
                        foreach (var values in dictDataFull)
                        {
                            // strDesc starts with '$', so a match at index 0 is impossible and > 0
                            // means found anywhere after it; "$01;02" keeps the keys starting "01"
                            // or "02". A key shorter than two characters makes Substring throw,
                            // and the handler only logs it.
                            String strID = values.Key.Substring(0, 2);
                            if (strDesc.IndexOf(strID) > 0)
                            {
                                dictData.Add(values.Key, values.Value);
                            }
                        }
                        LoadDropLoaiToKhai(dictData);
                        ListDataTableFile = HTKKFile.GetDataTableFilesInDirectory(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                    }
                    else
                    {
                        // The "-1" entry comes back, and dictData is again the same object as
                        // dictDataFull.
                        isFisrtLoad = true;
                        dictData = dictDataFull;
                        if (dictData.Count > 0)
                        {
                            LoadDropLoaiToKhai(dictData);
                            ListDataTableFile = HTKKFile.GetDataTableFilesInDirectory(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);

            }
        }

        private void DropSacThue_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        private void DropLoaiToKhai_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Writes a one-year range ending at the current period into txtBegin and txtEnd of the
        /// first panel control, in the format each kind expects.
        /// </summary>
        private void loadKyTraCuu(string loaiTK)
        {
            try
            {
                Control txtBegin = FormProcess.FindControl(panelLoadControls.Controls[0], "txtBegin");
                Control txtEnd = FormProcess.FindControl(panelLoadControls.Controls[0], "txtEnd");
                String beginValue = "";
                String endValue = "";
                switch (loaiTK)
                {
                    // For example, on 15/08/2024 the M kind gives "08/2023" to "08/2024".
                    case "M":
                        beginValue = DateTime.Now.ToString("MM") + "/" + (DateTime.Now.Year - 1).ToString();
                        endValue = DateTime.Now.ToString("MM") + "/" + DateTime.Now.Year.ToString();
                        break;
                    // The current quarter is written with two digits: August 2024 is quarter 3,
                    // giving "03/2023" to "03/2024".
                    case "Q":
                        if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
                        {
                            beginValue = "04/" + (DateTime.Now.Year - 1).ToString();
                            endValue = "04/" + DateTime.Now.Year.ToString();
                        }
                        if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
                        {
                            beginValue = "03/" + (DateTime.Now.Year - 1).ToString();
                            endValue = "03/" + DateTime.Now.Year.ToString();
                        }
                        if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
                        {
                            beginValue = "02/" + (DateTime.Now.Year - 1).ToString();
                            endValue = "02/" + DateTime.Now.Year.ToString();
                        }
                        if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
                        {
                            beginValue = "01/" + (DateTime.Now.Year - 1).ToString();
                            endValue = "01/" + DateTime.Now.Year.ToString();
                        }
                        break;
                    // Half-years: months 7 to 12 give "02" and months 1 to 6 give "01". August
                    // 2024 therefore gives "02/2023" to "02/2024".
                    case "K":
                        if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 6)
                        {
                            beginValue = "02/" + (DateTime.Now.Year - 1).ToString();
                            endValue = "02/" + DateTime.Now.Year.ToString();
                        }
                        if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 0)
                        {
                            beginValue = "01/" + (DateTime.Now.Year - 1).ToString();
                            endValue = "01/" + DateTime.Now.Year.ToString();
                        }
                        break;
                    // The three day kinds run from the same day and month one year back up to
                    // today, for example "15/08/2023" to "15/08/2024".
                    case "D":
                        beginValue = DateTime.Now.ToString("dd") + "/" + DateTime.Now.ToString("MM") + "/" + (DateTime.Now.Year - 1).ToString();
                        endValue = DateTime.Now.ToString("dd/MM/yyyy");
                        break;
                    case "D_D":
                        beginValue = DateTime.Now.ToString("dd") + "/" + DateTime.Now.ToString("MM") + "/" + (DateTime.Now.Year - 1).ToString();
                        endValue = DateTime.Now.ToString("dd/MM/yyyy");
                        break;
                    case "D_Y":
                        beginValue = DateTime.Now.ToString("dd") + "/" + DateTime.Now.ToString("MM") + "/" + (DateTime.Now.Year - 1).ToString();
                        endValue = DateTime.Now.ToString("dd/MM/yyyy");
                        break;
                    // Any other kind, including "Y", gets plain years such as "2023" to "2024".
                    default:
                        beginValue = (DateTime.Now.Year - 1).ToString();
                        endValue = (DateTime.Now.Year).ToString();
                        break;
                }
                SetValueControlByName(beginValue, "txtBegin", panelLoadControls.Controls[0]);
                SetValueControlByName(endValue, "txtEnd", panelLoadControls.Controls[0]);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);

            }
        }

        /// <summary>
        /// Sets Text only on direct children of parent that are MaskedTextBox controls with exactly
        /// that name. Nested controls and other control types are left alone, and an empty name
        /// sets nothing.
        /// </summary>
        public static void SetValueControlByName(string value, string nameCtl, Control parent)
        {
            try
            {
                foreach (Control ctl in parent.Controls)
                {
                    if (!HTKKFormater.isNullString(nameCtl))
                    {
                        if (ctl.Name.Equals(nameCtl) && ctl is MaskedTextBox)
                        {
                            ctl.Text = value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);

            }
        }

        /// <summary>
        /// Shows or hides every direct child of parent, leaving parent itself visible.
        /// </summary>
        public static void SetDisplayKy(Control parent, Boolean display)
        {
            try
            {
                foreach (Control ctl in parent.Controls)
                {
                    ctl.Visible = display;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);

            }
        }

        /// <summary>
        /// Sorts the list in place by each entry's first date, ascending. Position i is compared
        /// with every later position and swapped when the later entry has a smaller first date or
        /// no dates. Entries without dates end up first: [A(5), B(none), C(3)] becomes [B, A, C]
        /// after i = 0 and [B, C, A] after i = 1. An error is logged and leaves the list partly
        /// sorted.
        /// </summary>
        public static void orderByListDataFile(List<HTKKTraCuuInfo> listDataTableFileSelect)
        {
            int number = 0;
            try
            {
                for (int i = 0; i < listDataTableFileSelect.Count; i++)
                {
                    for (int j = i; j < listDataTableFileSelect.Count; j++)
                    {
                        number = j;
                        if (listDataTableFileSelect[i].ListDateNumber.Count == 0)
                        {
                            continue;
                        }
                        else if (listDataTableFileSelect[j].ListDateNumber.Count == 0 ||
                            (listDataTableFileSelect[i].ListDateNumber[0] > listDataTableFileSelect[j].ListDateNumber[0]))
                        {
                            HTKKTraCuuInfo tempListData = new HTKKTraCuuInfo();
                            tempListData = listDataTableFileSelect[j];
                            listDataTableFileSelect[j] = listDataTableFileSelect[i];
                            listDataTableFileSelect[i] = tempListData;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);

            }
        }
        /// <summary>
        /// Runs fixed conversion groups over '~'-separated data file lists, passing each group's
        /// verXml and verKHBS as they stand. Most groups call ConverDataVersion and
        /// ConverDataVersionKHBS with the same list. The two GTGT groups instead give the KHBS call
        /// a list extended with the matching KHBS file. The first failure is logged and skips the
        /// remaining groups.
        /// </summary>
        private void convertDL_MGT_ND92()
        {
            try
            {
                string fileIndex = "";
                string verXml = "";
                string verKHBS = "";
                //GTGT 01/GTGT 04/GTGT
                fileIndex = "01_GTGT~01_5_GTGT~01_6_GTGT~01_7_GTGT~01_1_TD_GTGT~01_2_TD_GTGT";
                verXml = "240";
                verKHBS = "250";
                WinFnProcess.ConverDataVersion(fileIndex, verXml, verKHBS);
                fileIndex = "01_GTGT~01_5_GTGT~01_6_GTGT~01_7_GTGT~01_1_TD_GTGT~01_2_TD_GTGT~KHBS_01_GTGT";
                verXml = "240";
                verKHBS = "250";
                WinFnProcess.ConverDataVersionKHBS(fileIndex, verXml, verKHBS);
                fileIndex = "04_GTGT";
                verXml = "241";
                verKHBS = "250";
                WinFnProcess.ConverDataVersion(fileIndex, verXml, verKHBS);
                fileIndex = "04_GTGT~KHBS_04_GTGT";
                verXml = "241";
                verKHBS = "250";
                WinFnProcess.ConverDataVersionKHBS(fileIndex, verXml, verKHBS);
                //Cá nhân: 01/CNKD, 01BC_SDHD_CNKD, 01/XSBHDC, 01/TTS, 01/TKN_BHXSDC
                fileIndex = "01_CNKD~01_1_CNKD";
                verXml = "216";
                verKHBS = "250";
                WinFnProcess.ConverDataVersion(fileIndex, verXml, verKHBS);
                WinFnProcess.ConverDataVersionKHBS(fileIndex, verXml, verKHBS);
                fileIndex = "01BC_SDHD_CNKD";
                verXml = "216";
                verKHBS = "250";
                WinFnProcess.ConverDataVersion(fileIndex, verXml, verKHBS);
                WinFnProcess.ConverDataVersionKHBS(fileIndex, verXml, verKHBS);
                fileIndex = "01_XSBHDC~01_1_XSBHDC";
                verXml = "216";
                verKHBS = "250";
                WinFnProcess.ConverDataVersion(fileIndex, verXml, verKHBS);
                WinFnProcess.ConverDataVersionKHBS(fileIndex, verXml, verKHBS);
                fileIndex = "01_TTS~01_1_TTS";
                verXml = "216";
                verKHBS = "250";
                WinFnProcess.ConverDataVersion(fileIndex, verXml, verKHBS);
                WinFnProcess.ConverDataVersionKHBS(fileIndex, verXml, verKHBS);
                fileIndex = "01_TKN_BHXSDC";
                verXml = "216";
                verKHBS = "250";
                WinFnProcess.ConverDataVersion(fileIndex, verXml, verKHBS);
                WinFnProcess.ConverDataVersionKHBS(fileIndex, verXml, verKHBS);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

/*
 * Fills and adjusts the period-selection form for a declaration menu. It reads saved declaration
 * XML under the taxpayer's data folder to prefill dates and the investment project name, and picks
 * the menu version that applies to the chosen period. It then shows or hides the appendix panel,
 * computes fiscal-quarter bounds, builds data-file names from the entered code and period, and
 * binds combo boxes from a catalogue file and a tax-office dictionary. State is shared through
 * WinSettings (TTPeriodInfo, xmlMenuNode, ToKhaiInfo, HTKKHeaderInfo) and the form's menuID, and
 * GetPeriodInfo is called first wherever TTPeriodInfo is read afterwards. Most methods catch
 * exceptions and pass them to HTKKFile.Log instead of rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using TAX.HTKK.Utilities.Core;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Utilities.Entity;
using System.Reflection;
using System.Linq;
using System.Text.RegularExpressions;
using TAX.HTKK.Business;
namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        /// <summary>
        /// Refreshes TTPeriodInfo from the form and, for menus 10 and 67, prefills the day, month
        /// and year boxes from the saved main declaration, falling back to today's date. It then
        /// enables the project-code control: the combo box for D2, the text box for 02. Any
        /// exception is logged, and boxes already set keep their new values.
        /// </summary>
        private void SetPeriodCustom()
        {
            try
            {
                //Cap nhat thang / quy
                GetPeriodInfo(WinSettings.TTPeriodInfo);
                string strDataFile = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);
                // An empty version string is passed on when VersionXML is null or empty, so the
                // lookup never gets null.
                string versionXml = "";
                if (WinSettings.TTPeriodInfo.VersionXML != null && WinSettings.TTPeriodInfo.VersionXML != "")
                {
                    versionXml = WinSettings.TTPeriodInfo.VersionXML;
                }
                // The declaration file is looked for in DATAFILES\<tax code>\, keyed by the
                // period, the main-declaration name held in strDataFileToKhaiChinh and the
                // version.
                string strFileTk = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, strDataFileToKhaiChinh, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", versionXml);
                if (menuID == "10" || menuID == "67")
                {
                    if (System.IO.File.Exists(strFileTk))
                    {
                        // Menu 10 takes the signing date (ngayKy); for menu 67 that read is
                        // replaced by the report date (ngayBCao).
                        string strVal = HTKKFile.GetValueByAttributes(strFileTk, "/Sections/Section/Cells/Cell[@Path='HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ngayKy']");
                        if (menuID == "67") strVal = HTKKFile.GetValueByAttributes(strFileTk, "/Sections/Section/Cells/Cell[@Path='HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ngayBCao']");
                        if (!HTKKFormater.isNullString(strVal))
                        {
                            // The value is treated as dd/MM/yyyy: "05/03/2024" becomes "05032024",
                            // giving day "05", month "03" and year "2024". A shorter value makes
                            // Substring throw, which is caught and logged.
                            strVal = strVal.Replace("/", "");
                            mskDay.Text = strVal.Substring(0, 2);
                            mskMonth.Text = strVal.Substring(2, 2);
                            mskYear.Text = strVal.Substring(4, 4);
                        }
                        else
                        {
                            // Today's parts are padded to two digits, so 7 March gives "07" and
                            // "03", which matches the layout read from the file above.
                            mskDay.Text = DateTime.Now.Day.ToString().PadLeft(2, '0');
                            mskMonth.Text = DateTime.Now.Month.ToString().PadLeft(2, '0');
                            mskYear.Text = DateTime.Now.Year.ToString();
                        }
                    }
                    else
                    {
                        mskDay.Text = DateTime.Now.Day.ToString().PadLeft(2, '0');
                        mskMonth.Text = DateTime.Now.Month.ToString().PadLeft(2, '0');
                        mskYear.Text = DateTime.Now.Year.ToString();
                    }
                }

                //Dang ky thue
				if ((menuID == "D2")) {
                    cbMaHSDNHT_DADT.Enabled = true;
                }
				if ((menuID == "02")) {
                    txtMaHSDNHT_DADT.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Returns the raw StartDate attribute of the menu node's first child when the form's
        /// effective date (dd/MM/yyyy) is earlier than that start date, and "" otherwise. It also
        /// returns "" when the node has no children, has no StartDate, when the date can't be
        /// formatted, or when an exception is logged. Example: form date 01/01/2022 and a StartDate
        /// read as 01/07/2022 give a negative span, so the StartDate text is returned.
        /// </summary>
        string CheckHieuLuc(string ngayHlForm)
        {
            string versionDate = "";
            try
            {
                DateTime dtNgayHlForm = ConvertHelpers.ConvertToDateTime(ngayHlForm, "dd/MM/yyyy"); // Ngay hieu luc cua form
                if (WinSettings.xmlMenuNode.HasChildNodes)
                {
                    XmlNode versionNode = WinSettings.xmlMenuNode.ChildNodes[0]; // Lay ngay hieu luc cua version tren cung cua menu
                    if (versionNode.Attributes["StartDate"] != null)
                    {
                        string strNgayHlVersion = HTKKFormater.toDateDDMMYYYY(versionNode.Attributes["StartDate"].Value, false);
                        if (HTKKFormater.isNullString(strNgayHlVersion))
                            return "";
                        DateTime dtNgayHlVersion = ConvertHelpers.ConvertToDateTime(strNgayHlVersion, "dd/MM/yyyy");
                        // A negative TotalDays means the form date lies before the version's
                        // start.
                        TimeSpan ts = dtNgayHlForm - dtNgayHlVersion;
                        if (ts.TotalDays < 0)
                            versionDate = versionNode.Attributes["StartDate"].Value;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return versionDate;
        }
      
       /// <summary>
       /// Re-selects the menu version that applies to the current period and reloads the form when
       /// it changes. It then decides whether the appendix panel (pnVT2_PhuLucKeKhai) is shown,
       /// from the number of children under the first version node, the supplementary-declaration
       /// type and the menu ID, and finally calls Resize.
       /// </summary>
       void UpdatePeriodByVerSion()
        { 
            try
            {
                //Check xem co phai version cos hieu luc kho khong ?
                // thi phai lay version goc cho dung
                XmlNode menuNode = null;
                menuNode = WinSettings.xmlMenuNode;
                // The menu node is reset to xmlNodeGoc before the check, so the ref call below
                // starts from the base node and not from a node that an earlier call left in
                // WinSettings.
                WinSettings.xmlMenuNode = xmlNodeGoc;
               

                GetPeriodInfo(WinSettings.TTPeriodInfo);
                // checkVersionDateEffect receives xmlMenuNode by ref and may replace it. Its
                // result says whether the data file and controls must be rebuilt for the version
                // it selected.
                bool isNgayHlUpdate = GeneralFunctions.checkVersionDateEffect(ref WinSettings.xmlMenuNode, WinSettings.TTPeriodInfo, WinDoWorkEvent.getMenuNode(WinSettings.MenuID));
                xmlNode = WinSettings.xmlMenuNode;
                if (xmlNode != null)
                {
                    // Missing attributes become "" and values are trimmed. TTPeriodInfo and
                    // ToKhaiInfo both get VersionXML, so file names built elsewhere use the newly
                    // selected version.
                    WinSettings.TTPeriodInfo.VersionXML = xmlNode.Attributes["VersionXML"] == null ? "" : xmlNode.Attributes["VersionXML"].Value.Trim();
                    WinSettings.ToKhaiInfo.VersionXML = xmlNode.Attributes["VersionXML"] == null ? "" : xmlNode.Attributes["VersionXML"].Value.Trim();
                    WinSettings.ToKhaiInfo.VersionKBSXML = xmlNode.Attributes["VersionKHBS"] == null ? "" : xmlNode.Attributes["VersionKHBS"].Value.Trim();
                    WinSettings.ToKhaiInfo.KieuKHBS = xmlNode.Attributes["KieuKHBS"] == null ? "" : xmlNode.Attributes["KieuKHBS"].Value.Trim();
                }
                
                // Only when the effective version changed are the data file, the controls for the
                // new node and the form set up again, in that order.
                if (isNgayHlUpdate )
                {
                    SetDataFile();
                    ControlInit(xmlNode);
                    FormInit();
                }

                // XmlNodeList's indexer returns null when there is no first child, so this exits
                // before the count checks; Resize is not called on this path.
                if (WinSettings.xmlMenuNode.ChildNodes[0] == null) return;
                // The children of the first version node are counted to decide whether the
                // appendix panel has anything to list.
                XmlNodeList xmlBBNodes = WinSettings.xmlMenuNode.ChildNodes[0].HasChildNodes ? WinSettings.xmlMenuNode.ChildNodes[0].ChildNodes : null;
                // Supplementary type "3" needs more than three children to show the panel; every
                // other type needs more than two.
                if (WinSettings.ToKhaiInfo.KieuKHBS != "3")
                {
                    // The panel is hidden when there are at most two children, or when the
                    // supplementary option is checked and a KieuKHBS is set. Menus named in the
                    // quoted list skip this rule and fall through to the checks below.
                    if ((xmlBBNodes == null || xmlBBNodes.Count <= 2 || (OptBosung.Checked && !HTKKFormater.isNullString(WinSettings.ToKhaiInfo.KieuKHBS))) && (WinSettings.MenuID != "33" || WinSettings.MenuID != "37") && !("30,I5,K9,K1,M7,K6,K8,73,55,71,31,P2".Contains(menuID)))
                    {
                        pnVT2_PhuLucKeKhai.Visible = false;
                    } //Ung muc Vat
                    else if ((WinSettings.MenuID == "79" && WinSettings.TTPeriodInfo.KieuKy == "D") || WinSettings.MenuID =="N7" || WinSettings.MenuID == "P2") {
                        pnVT2_PhuLucKeKhai.Visible = false;
                    }
                 
                    else
                    {
                        // LoadPhuLucSpread runs before the 33/37 check, so for those menus the
                        // spread is loaded even though the panel ends up hidden.
                        pnVT2_PhuLucKeKhai.Visible = true;
                        LoadPhuLucSpread();
                        if (WinSettings.MenuID == "33" || WinSettings.MenuID == "37") pnVT2_PhuLucKeKhai.Visible = false;
                    }
                }
                else
                {
                    // With type "3", three or fewer children (or none) hide the panel.
                    if (xmlBBNodes == null || xmlBBNodes.Count <= 3)
                        pnVT2_PhuLucKeKhai.Visible = false;
                    else
                    {
                        //Danh rieng cho to khai D theo quy cua 06/GTG


                        if ((WinSettings.MenuID == "T8" && WinSettings.TTPeriodInfo.KieuKy == "D"))
                        {
                            pnVT2_PhuLucKeKhai.Visible = false;
                        }

                        else
                        {
                            pnVT2_PhuLucKeKhai.Visible = true;
                            LoadPhuLucSpread();
                            if (WinSettings.MenuID == "B9" || WinSettings.MenuID == "B8" ) pnVT2_PhuLucKeKhai.Visible = false;
                        }
                       
                    }
                    // For type "3" with the supplementary option checked, the creation-date panel
                    // is shown whatever happened to the appendix panel.
                    if (OptBosung.Checked) pnNgayLap.Visible = true;
                }

                //To khai 580 Q
                if((menuID == "Q5") || (menuID == "Q6")) {
                    // Q5 and Q6 hide the appendix panel after all earlier choices, whichever
                    // branch ran.
                    pnVT2_PhuLucKeKhai.Visible = false;
                }

                // Resize is called last so it sees the final visibility of both panels.
                Resize();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Makes every direct child of pCtl as wide as the widest child and as tall as the tallest,
        /// in two passes: first the maxima are found, then they are applied. Example: children of
        /// 40x20 and 60x18 both become 60x20. A container with no children is left unchanged.
        /// </summary>
        public static void SetWidthNgayThangNam(Control pCtl)
        {
            try
            {
                int maxWidth = 0;
                int maxHeight = 0;

                Control crl;
                foreach (var item in pCtl.Controls)
                {
                    crl = (Control)item;
                    if (crl.Width > maxWidth)
                        maxWidth = crl.Width;
                    if (crl.Height > maxHeight)
                        maxHeight = crl.Height;
                }

                foreach (var item in pCtl.Controls)
                {
                    crl = (Control)item;
                    crl.Width = maxWidth;
                    crl.Height = maxHeight;
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            
        }

        /// <summary>
        /// Writes the first and last day of quarter quy of year nam, counted from the taxpayer's
        /// fiscal-year start, into mskTuNgay and mskDenNgay as dd/MM/yyyy. The quarter bounds
        /// themselves come from GeneralFunctions.
        /// </summary>
        void setQuyByNgayBatDauTC(int quy, int nam)
        {
            try
            {
                string strTemp = WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh;
                if (string.IsNullOrEmpty(strTemp))
                {
                    strTemp = "01/01";
                }
                int ngay, thang; 
                // Quarter bounds are counted from the fiscal-year start stored as dd/MM, 01/01
                // when none is set. An unparsable part becomes 0, and a value without '/' throws
                // and is logged, leaving the date boxes unchanged.
                ngay = ConvertHelpers.ConvertToInt(strTemp.Split('/')[0], 0);
                 thang = ConvertHelpers.ConvertToInt(strTemp.Split('/')[1], 0);
                DateTime dtNgayDauQuy = GeneralFunctions.GetNgayDauQuy(quy, nam, ngay, thang);
                DateTime dtNgayCuoiQuy = GeneralFunctions.GetNgayCuoiQuy(quy, nam, ngay, thang);
                // Both boxes are written only after both dates are computed, so a failure leaves
                // neither box changed.
                mskTuNgay.Text = dtNgayDauQuy.ToString("dd/MM/yyyy");
                mskDenNgay.Text = dtNgayCuoiQuy.ToString("dd/MM/yyyy");
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            
        }

        /// <summary>
        /// Marking every key press as handled keeps typed characters out of the combo box, so a
        /// value can only be picked from the list. cbbKy, cbbQuy and cbMaHSDNHT_DADT below do the
        /// same.
        /// </summary>
        private void cboNganhKD_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        private void cbbKy_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }



        private void cbbQuy_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// When KieuKy is "0", or the menu is 66 or 52, the form confirms itself as soon as it is
        /// shown by calling the OK handler with the same sender and arguments, so the user picks no
        /// period.
        /// </summary>
        private void frmHTKKPeriod_Shown(object sender, EventArgs e)
        {
            if ("0" == WinSettings.KieuKy || menuID == "66" || menuID == "52")
            {
                btnDongY_Click(sender, e);
            }
        }

        //[TK 01/GTGT & BK63] Load lại nganh khinh doanh 
        private void loadDMNN_01GTGT()
        {
            // For menus 01 and I5, reads Catalogue_DM_NNKD.xml and binds the business-line combo
            // to the "01_GTGT_240" items. For years from 2021 only codes below 7 are kept; for
            // earlier years only codes of 7 and above. The month and quarter branches apply the
            // same rule.
            if (menuID == "01" || menuID == "I5")
            {
                XmlDataDocument doc = new XmlDataDocument();
                FileStream fsCatalogueDM = new System.IO.FileStream(TAX.HTKK.Utilities.Core.HTKKConfig.INTERFACE_INI + "\\Catalogue_DM_NNKD.xml", System.IO.FileMode.Open, System.IO.FileAccess.Read);
                doc.Load(fsCatalogueDM);
                XmlNodeList itemNodes = doc.GetElementsByTagName("Item");
                Dictionary<string, string> dic = new Dictionary<string, string>();
                foreach (XmlNode row in itemNodes)
                {
                    string value = row.Attributes["Value"].Value;
                    // Each Value is split on "###" into group, code and label. Example:
                    // "01_GTGT_240###3###label" has code 3 and is kept when the year box holds
                    // 2022.
                    string[] arrData = System.Text.RegularExpressions.Regex.Split(value, "###");
                    // Items with fewer than three parts are skipped, so the indexes below are
                    // always valid.
                    if ((arrData.Length < 3)) continue;

                    if (arrData[0].Equals("01_GTGT_240"))
                    {
                        //Lam thang
                        if (chkTkhaiThang.Checked)
                        {
                          // A year box that can't be parsed converts to 0, which counts as before
                          // 2021 and selects the codes of 7 and above.
                          if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) >= 2021 ){
                                if (ConvertHelpers.ConvertToInt(arrData[1], 0) < 7)
                                {
                                    dic.Add(arrData[1], arrData[2]);
                                }
                            }
                            else
                            {
                              if (ConvertHelpers.ConvertToInt(arrData[1], 0) >= 7)
                                {
                                    dic.Add(arrData[1], arrData[2]);
                                }
                            }
                           

                        }
                        //Quy
                        else
                        {
                            if(ConvertHelpers.ConvertToInt(mskYear.Text, 0) >= 2021)
                            {
                                if (ConvertHelpers.ConvertToInt(arrData[1], 0) < 7)
                                {
                                    dic.Add(arrData[1], arrData[2]);
                                }
                            }
                            else
                            {
                                if (ConvertHelpers.ConvertToInt(arrData[1], 0) >= 7)
                                {
                                    dic.Add(arrData[1], arrData[2]);
                                }
                            }
                         

                        }

                    }

                }
                // The combo is rebound only when at least one item matched; otherwise it keeps its
                // current list. The code is the value and the label the displayed text.
                if (dic != null && dic.Count > 0)
                {
                    cboNganhKD.DataSource = new BindingSource(dic, null);
                    cboNganhKD.DisplayMember = "Value";
                    cboNganhKD.ValueMember = "Key";
                    cboNganhKD.Refresh();
                }
            }
        }

        private void label3_Click(object sender, EventArgs e)
        {

        }

        //set ten chu du an dau tu tu file tokhai theo thang
        private void setTenChuDADT(string fileName)
        {
            // Reads tenDuAn from DATAFILES\<tax code>\<fileName>.xml and shows it after the fixed
            // "Tên dự án đầu tư: " prefix; errors are logged and leave the label unchanged.
            try
            {
                string dataPath = TAX.HTKK.Utilities.Core.HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                string filePath = dataPath + "\\" + fileName + ".xml";

                string accountName = TAX.HTKK.Utilities.Core.HTKKFile.GetValueByAttributes(filePath, "/Sections/Section/Cells/Cell[@Path='HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/TTDuAnDauTu/tenDuAn']");
                lblChuDADT.Text = "Tên dự án đầu tư: " + accountName;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private string maDuAnDT(string maToKhai)
        {
            try
            {
                string ma = "";
                
                return ma;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }

        private void cbMaHSDNHT_DADT_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {               
                e.Handled = true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void cbMaHSDNHT_DADT_TextChanged(object sender, EventArgs e)
        {
            try
            {
                               
            }
            catch (Exception ex) 
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void txtMaHSDNHT_DADT_TextChanged(object sender, EventArgs e)
        {
            try
            {
            
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// When the user leaves the code box, normalizes the code, builds the data-file name for
        /// the current menu and period, and shows that file's project name. Example for menu 02:
        /// code 3, month "05", year "2024" and VersionXML "2.1.0" give "02_GTGT_3_052024_210".
        /// </summary>
        private void txtMaHSDNHT_DADT_Leave(object sender, EventArgs e)
        {
            try
            {
                string dataFile = "";
                if (!txtMaHSDNHT_DADT.Text.Equals(""))
                {
                    // A code that converts to 0, such as "000", becomes 1. Any other code is
                    // rewritten through a double, so "007" becomes "7".
                    if (ConvertHelpers.ConvertToDouble(txtMaHSDNHT_DADT.Text) == 0) //truong hop nhap so 0
                    {
                        txtMaHSDNHT_DADT.Text = "1";
                    }
                    else
                        txtMaHSDNHT_DADT.Text = ConvertHelpers.ConvertToString(ConvertHelpers.ConvertToDouble(txtMaHSDNHT_DADT.Text));
                }

                // For A4, if both check boxes are checked the quarter name wins, because it is
                // assigned last; the months keep their text minus '/'.
                if (WinSettings.MenuID == "A4")
                {
                    if (chkTuThangDenThang.Checked)
                    {
                        dataFile = "01_DNHT_" + txtMaHSDNHT_DADT.Text + "_" + mskTuThang.Text.Replace("/", "") + "_" + mskDenThang.Text.Replace("/", "") + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                    if (chkTuQuyDenQuy.Checked)
                    {
                        dataFile = "01_DNHT_" + txtMaHSDNHT_DADT.Text + "_Q0" + mskTuThang.Text.Replace("/", "") + "_0" + mskDenThang.Text.Replace("/", "") + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                }
                else  if (WinSettings.MenuID == "99")
                {
                    // For menu 99 the period type 1 to 4 picks the tag TT, QQ, TQ or QT. Each
                    // bound is stripped of '/' and left-padded to six characters, so "1/2024"
                    // becomes "012024". A null SelectedValue throws, which is logged, and no name
                    // is shown.
                    string type = (cboKieuKy.SelectedValue).ToString();
                    if (type == "1")
                    {
                        dataFile = "01_DNHT_" + txtMaHSDNHT_DADT.Text + "_TT" + mskTuThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + mskDenThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                    else if (type == "2")
                    {
                        dataFile = "01_DNHT_" + txtMaHSDNHT_DADT.Text + "_QQ" + mskTuThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + mskDenThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                    else if (type == "3")
                    {
                        dataFile = "01_DNHT_" + txtMaHSDNHT_DADT.Text + "_TQ" + mskTuThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + mskDenThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                    else if (type == "4")
                    {
                        dataFile = "01_DNHT_" + txtMaHSDNHT_DADT.Text + "_QT" + mskTuThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + mskDenThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                }
                else if (WinSettings.MenuID == "Q4")
                {
                    // Q4 adds type 5 (tag YY) and type 6, which takes the day boxes without
                    // padding, under the QT tag.
                    string type = (cboKieuKy.SelectedValue).ToString();
                    if(type == "5")
                    {
                        dataFile = "02_HT_" + txtMaHSDNHT_DADT.Text + "_YY" + mskTuThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + mskDenThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                    if (type == "1")
                    {
                        dataFile = "02_HT_" + txtMaHSDNHT_DADT.Text + "_TT" + mskTuThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + mskDenThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                    else if (type == "2")
                    {
                        dataFile = "02_HT_" + txtMaHSDNHT_DADT.Text + "_QQ" + mskTuThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + mskDenThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                    else if (type == "3")
                    {
                        dataFile = "02_HT_" + txtMaHSDNHT_DADT.Text + "_TQ" + mskTuThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + mskDenThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                    else if (type == "4")
                    {
                        dataFile = "02_HT_" + txtMaHSDNHT_DADT.Text + "_QT" + mskTuThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + mskDenThang.Text.Replace("/", "").PadLeft(6, '0') + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                    else if (type == "6")
                    {
                        dataFile = "02_HT_" + txtMaHSDNHT_DADT.Text + "_QT" + mskTuNgay.Text.Replace("/", "") + "_" + mskDenNgay.Text.Replace("/", "") + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                }
                else if (WinSettings.MenuID == "02")
                {
                    if (txtMaHSDNHT_DADT.Text.Equals("0")) txtMaHSDNHT_DADT.Text = "1";
                    //chọn tkhai tháng
                    if (chkTkhaiThang.Checked)
                    {
                        // The month file uses month plus year, such as "052024". The quarter file
                        // pads quarter plus year to six characters, so quarter "2" of 2024 gives
                        // "Q022024". The quarter name wins when both boxes are checked.
                        dataFile = "02_GTGT_" + txtMaHSDNHT_DADT.Text + "_" + mskMonth.Text + mskYear.Text + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                    //chọn tkhai quý
                    if (chkTKQuy.Checked)
                    {
                        dataFile = "02_GTGT_" + txtMaHSDNHT_DADT.Text + "_Q" + (cbbQuy.Text + mskYear.Text).PadLeft(6, '0') + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                }
                else if (WinSettings.MenuID == "D2")
                {
                    if (txtMaHSDNHT_DADT.Text.Equals("0")) txtMaHSDNHT_DADT.Text = "1";
                    //chọn tkhai tháng
                    if (chkTkhaiThang.Checked)
                    {
                        // D2 builds the same names as 02 under the "02_GTGT_TT80_" prefix.
                        dataFile = "02_GTGT_TT80_" + txtMaHSDNHT_DADT.Text + "_" + mskMonth.Text + mskYear.Text + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                    //chọn tkhai quý
                    if (chkTKQuy.Checked)
                    {
                        dataFile = "02_GTGT_TT80_" + txtMaHSDNHT_DADT.Text + "_Q" + (cbbQuy.Text + mskYear.Text).PadLeft(6, '0') + "_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "");
                    }
                }

                // For menus not handled above, dataFile stays "" and the lookup path ends in
                // "\.xml".
                setTenChuDADT(dataFile); //show ten chu dau tu neu co
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void txtMaHSDNHT_DADT_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Only digits and Backspace reach the box; every other key is marked handled and
                // dropped.
                e.Handled = !(char.IsDigit(e.KeyChar) | (Keys)e.KeyChar == Keys.Back);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        //Kiem tra to khai Lan dau
        private bool isToKhaiLanDau(HTKKPeriodInfo periodInfor)
        {
            // Returns true as soon as the tax code's folder holds a certificate file, with the
            // menu's prefix, whose first name part after the prefix differs from the period's
            // Ngay+Thang+Nam. Files for the same period are skipped. If that folder is missing,
            // GetFiles throws, the error is logged and false is returned.
            try
            {
                bool isExist = false;
                DirectoryInfo diMST = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string dataFileName = "Giay_GHNT_ND52";
                // N5, H5, O7 and P5 each choose their own file prefix; every other menu uses the
                // ND52 prefix.
                if (menuID == "N5")
                {
                    dataFileName = "Giay_GHNT_ND34";
                }
                if (menuID == "H5")
                {
                    dataFileName = "Giay_GHNT_ND12";
                }
                if (menuID == "O7")
                {
                    dataFileName = "Giay_GHNT_ND64";
                }
                if (menuID == "P5")
                {
                    dataFileName = "Giay_GHNT_ND82";
                }
                foreach (var file in diMST.GetFiles(dataFileName + "*.xml"))
                {
                    string temp = file.Name.Replace(dataFileName + "_", "");//chuyen ve dd_mm_yyy
                    string[] tempArr = temp.Split('_');
                    // With Ngay "15", Thang "03" and Nam "2024", a file named "..._15032024_..."
                    // matches this period and is skipped.
                    if (tempArr[0].Equals(periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam)) //Kiem tra trung ky voi to khai da lam kho khong
                        continue;
                    else
                    {
                        isExist = true; break;
                    }
                }
                return isExist;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the date encoded ddMMyyyy in the first name part of the menu's certificate
        /// files. When several files qualify, the last one returned by GetFiles wins. Returns
        /// DateTime.MinValue when no file has an eight-character part, when the folder is missing,
        /// or when the parts don't form a valid date.
        /// </summary>
        private DateTime getDateTKLanDau()
        {
            try
            {
                DateTime dtTemp = DateTime.MinValue;
                DirectoryInfo diMST = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string dataFileName = "Giay_GHNT_ND52";
                if (menuID == "N5")
                {
                    dataFileName = "Giay_GHNT_ND34";
                }
                if (menuID == "H5")
                {
                    dataFileName = "Giay_GHNT_ND12";
                }
                if (menuID == "O7")
                {
                    dataFileName = "Giay_GHNT_ND64";
                }
                if (menuID == "P5")
                {
                    dataFileName = "Giay_GHNT_ND82";
                }
                foreach (var file in diMST.GetFiles(dataFileName + "*.xml"))
                {
                    string temp = file.Name.Replace(dataFileName + "_", "");//chuyen ve dd_mm_yyy
                    string[] tempArr = temp.Split('_');
                    string dateStr = tempArr[0];
                    if (dateStr.Length == 8)
                    {
                        // "15032024" gives year 2024, month 3 and day 15. A part that can't be
                        // parsed becomes 0, so the constructor throws and MinValue is returned.
                        dtTemp = new DateTime(ConvertHelpers.ConvertToInt(dateStr.Substring(4, 4), 0), ConvertHelpers.ConvertToInt(dateStr.Substring(2, 2), 0), ConvertHelpers.ConvertToInt(dateStr.Substring(0, 2), 0));
                    }
                }

                return dtTemp;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return DateTime.MinValue;
            }
        }

        //Hien thi ma co quan thue cap cuc
        private void getCQTCapCuc()
        {
            // Every call copies the header's regional and filing tax-office codes and names into
            // the form fields. The combo list, however, is built only on the first call: once
            // cboCQTCuc has a DataSource the method returns.
            _maCQTCapCuc = WinSettings.HTKKHeaderInfo.maCQTCapCuc;
            _tenCQTCapCuc = WinSettings.HTKKHeaderInfo.tenCQTCapCuc;

            _maCQTNoiNop = WinSettings.HTKKHeaderInfo.maCQTNoiNop;
            _tenCQTNoiNop = WinSettings.HTKKHeaderInfo.tenCQTNoiNop;

            Dictionary<string, string> dicCoQuanThueCapCuc = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc)
            {
                HTKKFile.AddOrUpdateDicStr(dicCoQuanThueCapCuc, item.Key, item.Value);
            }
            if (cboCQTCuc.DataSource != null) return;
            Dictionary<string, string> dicCQTCapCuc = new Dictionary<string, string>(dicCoQuanThueCapCuc);
            dataCboCQTCapCuc = dicCQTCapCuc.ToList();
            List<string> lstCQTCapCuc = new List<string>();

            // When the province combo is visible, a "choose" placeholder is put first in the list,
            // ahead of the dictionary keys.
            if (cboTinh.Visible)
                lstCQTCapCuc.Add("Chọn chi cục thuế khu vực");
            lstCQTCapCuc.AddRange(dicCQTCapCuc.Keys.ToList());
            cboCQTCuc.DataSource = lstCQTCapCuc;
            // An office is preselected only when NopTheoTinhCQT is "2" and an entry's value equals
            // the header's regional office code; otherwise the combo keeps its default selection.
            if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "2")
            {
                int idxFound = dataCboCQTCapCuc.FindIndex(x => x.Value == WinSettings.HTKKHeaderInfo.maCQTCapCuc);
                if (idxFound >= 0)
                    cboCQTCuc.SelectedIndex = idxFound;
            }
        }
    }
}

/*
 * Sets up the tax-period dialog from one menu XML node and then lays out its panels. ControlInit
 * copies the node's attributes into form fields and WinSettings, fills cboNganhKD from
 * Catalogue_DM_NNKD.xml, styles the appendix spread and gathers the input controls into typed
 * lists. The ShowDetail* methods switch groups of checkboxes and sub-panels on or off and nudge
 * their positions by one pixel, which only fixes their order. ArrangeHorizonPanel and
 * ArrangeVerticalPanel then sort a panel's visible children by X or by Y and give them their real
 * positions. ArrangeHorizonPanel reads numberColCheckBox, which ShowDetailpnVT1_1CheckBox sets, so
 * that method must run first for the column count to match the visible checkboxes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Business;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        private void ControlInit(XmlNode _xmlNode)
        {
            // The node's OuterXml is loaded into its own document, so the absolute paths below,
            // such as "/Menu", treat this node as the root element.
            XmlDocument xmlIni = new XmlDocument();
            xmlIni.LoadXml(_xmlNode.OuterXml);
            XmlNodeList nodes = xmlIni.SelectNodes("/Menu");
            string strPeriodTypeValue;

            // The ID, ParentID, PeriodTypeValue and KieuKy attributes are read without a null
            // check, so a Menu node that lacks any of them throws before the form is set up.
            foreach (XmlNode nodeItem in nodes)
            {

                menuID = nodeItem.Attributes["ID"].Value;
                parentMenuID = nodeItem.Attributes["ParentID"].Value;
                periodTypeValue = nodeItem.Attributes["PeriodTypeValue"].Value;
                strPeriodTypeValue = nodeItem.Attributes["KieuKy"].Value;
                if (nodeItem.Attributes["Class"] != null && nodeItem.Attributes["VersionXML"] != null)
                {
                    // The class name joins Class, APP_PREFIX and VersionXML with every dot
                    // removed. For example, VersionXML "2.1.0" contributes "210".
                    string className = nodeItem.Attributes["Class"].Value
                                + HTKKConfig.APP_PREFIX
                                + nodeItem.Attributes["VersionXML"].Value.Replace(".", "");
                    if(className.Length > 0)
                        WinSettings.InstanceClass = WinDoWorkEvent.GetInstance(className);
                }

                // KieuKy is stored both in WinSettings and in strKieuKy. The catalogue branch
                // below and the checkbox layout in ShowDetailpnVT1_1CheckBox both test strKieuKy.
                WinSettings.TTPeriodInfo.KieuKy = strPeriodTypeValue;
                strKieuKy = strPeriodTypeValue;
            }

            nodes = xmlIni.SelectNodes("/Menu/Validity");
            // If there are several Validity nodes, only the last one's StartDate is kept. A
            // missing attribute gives "".
            foreach (XmlNode nodeItem in nodes)
            {
                startDate = nodeItem.Attributes["StartDate"] == null ? "" : nodeItem.Attributes["StartDate"].Value;
            }

            nodes = xmlIni.SelectNodes("/Menu/Validity/Sheet");
            // Only the first Sheet is used, and its DataFile value becomes the catalogue key that
            // each Item's first "###" field is matched against. If no Sheet exists, nodes[0] is
            // null and the next line throws.
            XmlNode nodeSheet = nodes[0];
            strDanhMucNgheFile = nodeSheet.Attributes["DataFile"].Value;

            XmlDataDocument oDataDoc = new XmlDataDocument();
            // Menus 01 and I5 match catalogue entries whose key carries a "_240" suffix, so they
            // get a different business-line list from the same file.
            if (menuID == "01" || menuID == "I5")
            {
                strDanhMucNgheFile += "_240";

            }
            // The catalogue path is built from HTKKConfig.INTERFACE_INI, and the file is opened
            // read-only.
            FileStream oFileStream = new FileStream(HTKKConfig.INTERFACE_INI + "\\Catalogue_DM_NNKD.xml", FileMode.Open, FileAccess.Read);
            oDataDoc.Load(oFileStream);
            System.Xml.XmlNodeList XMLNodeList = oDataDoc.GetElementsByTagName("Item");
            Dictionary<string, string> myDataSource = new Dictionary<string, string>();

            foreach (XmlNode itemNode in XMLNodeList)
            {
                // For KieuKy 26 or 38, the combo lists currency units instead of business lines.
                // The dictionary is rebuilt with the same two entries on each Item, so it ends as
                // VND and NT, but only if the catalogue holds at least one Item.
                if (strKieuKy == "26" || strKieuKy == "38")
                {
                    lblNganhKD.Text = "Đơn vị tính";
                    myDataSource = new Dictionary<string, string>();
                    myDataSource.Add("VND", "Việt Nam Đồng");
                    myDataSource.Add("NT", "Ngoại tệ");
                }
                else
                {
                    string strValue = itemNode.Attributes["Value"].Value;
                    // Each Value has the form key###code###text. For example, "K###2###Name"
                    // splits into ["K","2","Name"]. Entries with fewer than three parts are
                    // skipped.
                    string[] splitValue = System.Text.RegularExpressions.Regex.Split(strValue, "###");
                    if (splitValue.Length >= 3)
                    {
                        if (strDanhMucNgheFile == splitValue[0])
                        {
                            // Menus 40 and 08 keep only the codes "1", "2" and "3" of the matching
                            // entries.
                            if (menuID == "40" || menuID == "08")
                            {
                                List<string> _arrValue = new List<string>();
                                _arrValue = new List<string>() { "1", "2", "3" };
                                if (_arrValue.Contains(splitValue[1]))
                                    myDataSource.Add(splitValue[1], splitValue[2]);
                            }
                            else
                            {
                                // Dictionary.Add throws on a repeated code, so two catalogue
                                // entries with the same key and code abort ControlInit.
                                myDataSource.Add(splitValue[1], splitValue[2]);
                            }
                            
                        }
                    }
                }
            }
            // When nothing matched, cboNganhKD keeps whatever data source it already had.
            if (myDataSource != null && myDataSource.Count > 0)
            {
                // The combo binds to the dictionary's KeyValuePair items. It shows Value and
                // returns Key as SelectedValue.
                cboNganhKD.DataSource = new BindingSource(myDataSource, null);
                cboNganhKD.DisplayMember = "Value";
                cboNganhKD.ValueMember = "Key";
                cboNganhKD.Refresh();
            }

            axfpsPhuLuc.Sheets[0].Columns[0].Width = 400;
            axfpsPhuLuc.Sheets[0].Columns.Count = 1;
            // The settings below come after the shared spread setup, so they are the last ones
            // applied to axfpsPhuLuc.
            WinSpreadProcess.WinSetupSpread(axfpsPhuLuc);
            GridLine glLine = new GridLine(GridLineType.Flat, Color.Empty);
            GridLine glBLine = new GridLine(GridLineType.Flat, Color.Empty);
            axfpsPhuLuc.Sheets[0].HorizontalGridLine = glLine;
            axfpsPhuLuc.Sheets[0].VerticalGridLine = glBLine;
            axfpsPhuLuc.Sheets[0].RowHeader.Visible = false;
            axfpsPhuLuc.Sheets[0].ColumnHeader.Visible = false;
            axfpsPhuLuc.BorderStyle = BorderStyle.FixedSingle;
            axfpsPhuLuc.RowSplitBoxPolicy = SplitBoxPolicy.Never;
            axfpsPhuLuc.HorizontalScrollBarPolicy = ScrollBarPolicy.Always;
            // This replaces the flat horizontal grid line set a few lines above. The final
            // horizontal line is a default GridLine, and the vertical one stays flat.
            axfpsPhuLuc.Sheets[0].HorizontalGridLine = new GridLine();
            axfpsPhuLuc.FocusRenderer = null;

            // The control lists are filled only after the combo and spread setup above.
            GetAllControls(this);
        }
        /// <summary>
        /// Walks the control tree depth first. A control's descendants are added to the typed lists
        /// before the control itself. The lists are only appended to, so a second call adds every
        /// control again.
        /// </summary>
        private void GetAllControls(Control container)
        {
            // This runs once for every container the recursion visits, not just once per call from
            // ControlInit.
            SetWidthNgayThangNam(pnVT1_2NgayThangQuyNam);
            foreach (Control c in container.Controls)
            {
                GetAllControls(c);
                if (c is MaskedTextBox)
                    listMaskedTextBox.Add((MaskedTextBox)c);
                else if (c is CheckBox)
                    listCheckBox.Add((CheckBox)c);
                else if (c is ComboBox)
                    listComboBox.Add((ComboBox)c);
                else if (c is RadioButton)
                    listRadioButton.Add((RadioButton)c);
            }
        }

        //Khởi tạo lại kích thước mới cho Form ban đầu (form chính để các Panel tự điều chỉnh đứng chính giữa
        private void FormInit()
        {
            // Each panel gets a fixed width of 360 and keeps its height.
            this.pnVT1_1CheckBox.Size = new System.Drawing.Size(360,pnVT1_1CheckBox.Size.Height);
            this.pnVT1_2NgayThangQuyNam.Size = new System.Drawing.Size(360, pnVT1_1CheckBox.Size.Height);
            this.pnVT1_3TuNgayDenNgay.Size = new System.Drawing.Size(360, pnVT1_3TuNgayDenNgay.Size.Height);
            this.pnVT1_5DanhMucNghe.Size = new System.Drawing.Size(360, pnVT1_5DanhMucNghe.Size.Height);
            this.pnVT1_4LanDauBoXung.Size = new System.Drawing.Size(360, pnVT1_4LanDauBoXung.Size.Height);
            this.pnVT1.Size = new System.Drawing.Size(360, pnVT1.Size.Height);
            this.pnVT2_PhuLucKeKhai.Size = new System.Drawing.Size(360, pnVT2_PhuLucKeKhai.Size.Height);
        }
        /// <summary>
        /// Returns 0 for a visible panel and the panel's full height for a hidden one.
        /// </summary>
        private int GetPanelHeight(Panel pn)
        {
            if (pn.Visible == true)
                return 0;
            return pn.Size.Height;
        }
        /// <summary>
        /// Spreads a panel's visible children across its width in X order. Checkboxes go into
        /// numberColCheckBox columns within their own row (Y). Other controls go into equal slices
        /// of the width.
        /// </summary>
        private void ArrangeHorizonPanel(Panel pn)
        {
            FormProcess.BeginControlUpdate(pn);
            List<ControlProperties> LitControlProperties = new List<ControlProperties>();
            int numberVisibleConllter = 0;
            int widthPnTmp = 0;
            ControlProperties t = new ControlProperties();
            //Bước 1: Xác định số lượng các đối tượng hiển thị và tổng độ rộng cần thiết của pn
            foreach (var temp in pn.Controls)
            {
                Control current = (Control)temp;
                // Only visible children count, both toward the panel width and toward the column
                // slices used below.
                if (current.Visible)
                {
                    t.Name = current.Name;
                    t.X = current.Location.X;
                    t.Y = current.Location.Y;
                    LitControlProperties.Add(t);
                    numberVisibleConllter++;
                    widthPnTmp += current.Width;
                }
            }

            // With no visible child, the panel is hidden and nothing is rearranged.
            if (numberVisibleConllter == 0)
            {
                pn.Visible = false;
                return;
            }
            else
            {
                pn.Visible = true;
                // The panel becomes as wide as its visible children plus ckbPadL. pnVT1_1CheckBox
                // is the exception and instead takes its parent's full width.
                pn.Size = new System.Drawing.Size(widthPnTmp + ckbPadL, pn.Height);

                if (pn.Name == "pnVT1_1CheckBox")
                {
                    int parentWidth = pn.Parent.Width;
                    pn.Width = parentWidth ;
                }
                   

                // This exchange sort orders entries by X ascending. The one-pixel offsets set in
                // the ShowDetail methods decide the order of controls that share a position.
                for (int j = 0; j < LitControlProperties.Count - 1; j++)
                {
                    for (int k = j + 1; k < LitControlProperties.Count; k++)
                    {
                        if (LitControlProperties[j].X > LitControlProperties[k].X)
                        {
                            t = LitControlProperties[j];
                            LitControlProperties[j] = LitControlProperties[k];
                            LitControlProperties[k] = t;
                        }
                    }
                }

                Dictionary<int, int> dccCountY = new Dictionary<int, int>();
                // k2 is the number of checkbox columns and must be non-zero, because it divides
                // the usable width below.
                int k2 = numberColCheckBox;
                int countY;
                int soThuTuDong;
                int newX;
                for (int j = 0; j < LitControlProperties.Count; j++)
                {
                    foreach (var temp in pn.Controls)
                    {
                        Control current = (Control)temp;
                        if (current.Name == LitControlProperties[j].Name)
                        {
                            if (current is CheckBox)
                            {
                                if (dccCountY.Count != 0)
                                {
                                    // dccCountY counts checkboxes per row Y. The first checkbox
                                    // seen at a given Y gets index 0, the next gets 1, and so on.
                                    // The remove-then-add step just increments the count.
                                    if (dccCountY.ContainsKey(LitControlProperties[j].Y))
                                    {
                                        countY = dccCountY[LitControlProperties[j].Y];
                                        dccCountY.Remove(LitControlProperties[j].Y);
                                        dccCountY.Add(LitControlProperties[j].Y, countY + 1);
                                    }
                                    else dccCountY.Add(LitControlProperties[j].Y, 0);
                                }
                                else dccCountY.Add(LitControlProperties[j].Y, 0);

                                soThuTuDong = dccCountY[LitControlProperties[j].Y];

                                if (current.Name == "chkToChucKhaiThay")
                                {
                                    // chkToChucKhaiThay ignores the column grid and always starts
                                    // at a quarter of the panel width.
                                    current.Location = new System.Drawing.Point((pn.Width / 4), LitControlProperties[j].Y);
                                }
                                else if (current.Name == "chkTuQuyDenQuy")
                                {
                                    // chkTuQuyDenQuy uses the normal column position plus a fixed
                                    // 50-pixel shift.
                                    newX = soThuTuDong * ((pn.Width - ckbPadL*2) / k2) + ckbPadL;
                                    current.Location = new System.Drawing.Point(newX+ 50, LitControlProperties[j].Y);
                                }
                                else
                                {    
                                    // The column start is index × ((width − 2·ckbPadL) / k2) +
                                    // ckbPadL, using integer division. For example, with width
                                    // 360, ckbPadL 10 and k2 3, the step is 113, so index 2 lands
                                    // at X 236.
                                    newX = soThuTuDong * ((pn.Width - ckbPadL*2) / k2) + ckbPadL;
                                    current.Location = new System.Drawing.Point(newX, LitControlProperties[j].Y);
                                }
                            }
                            else
                            {
                                // A non-checkbox goes to slice j of width / visible count, where j
                                // is its rank among all visible children. For example, with 3
                                // visible children and width 360, the X positions are 0, 120 and
                                // 240. Its Y is unchanged.
                                current.Location = new System.Drawing.Point(j * (pn.Width / numberVisibleConllter), current.Location.Y);
                            }
                        }
                    }
                }
                FormProcess.EndControlUpdate(pn);
            }
        }

        /// <summary>
        /// Stacks a panel's visible children top to bottom in Y order, with ckbPadL between them,
        /// and sets the panel height to the total. pnVT1_2NgayThangQuyNam is handled differently.
        /// </summary>
        private void ArrangeVerticalPanel(Panel pn)
        {
            FormProcess.BeginControlUpdate(pn);
            List<ControlProperties> litControlProperties = new List<ControlProperties>();
            int countCurrent = 0; //đếm số lượng đối tượng được show lên
            ControlProperties currenControlProperties = new ControlProperties();
            //Bước 1: Xác định số lượng các đối tượng hiển thị
            foreach (var temp in pn.Controls)
            {
                Control current = (Control)temp;
                if (current.Visible)
                {
                    currenControlProperties.Name = current.Name;
                    currenControlProperties.Y = current.Location.Y;
                    litControlProperties.Add(currenControlProperties);
                    countCurrent++;

                }
            }

            // This exchange sort orders entries by Y ascending, so the one-pixel Y offsets set by
            // the ShowDetail methods decide the stacking order.
            for (int j = 0; j < litControlProperties.Count - 1; j++)
            {
                for (int k = j + 1; k < litControlProperties.Count; k++)
                {
                    if (litControlProperties[j].Y > litControlProperties[k].Y)
                    {
                        currenControlProperties = litControlProperties[j];
                        litControlProperties[j] = litControlProperties[k];
                        litControlProperties[k] = currenControlProperties;
                    }
                }
            }

            int heightCurrent = 0;
            // For pnVT1_2NgayThangQuyNam, no child is moved. The height ends as the height of the
            // visible child with the largest Y plus ckbPadL, because each match overwrites
            // heightCurrent.
            if (pn.Name == "pnVT1_2NgayThangQuyNam")
            {
                for (int j = 0; j < litControlProperties.Count; j++)
                {
                    foreach (var temp in pn.Controls)
                    {
                        Control current = (Control)temp;
                        if (current.Name == litControlProperties[j].Name)
                        {
                            heightCurrent = current.Height + ckbPadL;
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < litControlProperties.Count; j++)
                {
                    foreach (var temp in pn.Controls)
                    {
                        Control current = (Control)temp;
                        if (current.Name == litControlProperties[j].Name)
                        {
                            // Each child goes to the running height. For example, with heights 20
                            // and 30 and ckbPadL 5, the children land at Y 0 and 25 and the panel
                            // ends 60 tall. With no visible child, the height is 0.
                            current.Location = new System.Drawing.Point(current.Location.X, heightCurrent);
                            heightCurrent = heightCurrent + current.Height + ckbPadL;
                        }
                    }
                }
            }

            pn.Size = new System.Drawing.Size(pn.Size.Width, heightCurrent);
            FormProcess.EndControlUpdate(pn);
        }

        //pnVT1_1CheckBox
        private void ShowDetailpnVT1_1CheckBox(bool chkTKhaiLanXBShow
                                            , bool chkTkhaiThangShow
                                            , bool chkTKKyShow
                                            , bool chkTKQuyShow
                                            , bool ckNamShow
                                            , bool chkTuThangDenThangShow
                                            , bool chkTKLanPSShow
                                            , bool chkTuQuyDenQuyShow)
        {
            // Sets the checkbox visibility, chooses the column count that ArrangeHorizonPanel will
            // use, and fixes the X order with one-pixel steps. The steps only rank the controls;
            // ArrangeHorizonPanel assigns the real positions later.
            try
            {
                chkTKhaiLanXB.Visible = chkTKhaiLanXBShow;
                chkTkhaiThang.Visible = chkTkhaiThangShow;
                chkTKKy.Visible = chkTKKyShow;
                chkTKQuy.Visible = chkTKQuyShow;
                ckNam.Visible = ckNamShow;
                chkTuThangDenThang.Visible = chkTuThangDenThangShow;
                chkTuQuyDenQuy.Visible = chkTuQuyDenQuyShow;
                chkTKLanPS.Visible = chkTKLanPSShow;

                // This case applies only when chkTKKy and ckNam are the only checkboxes shown.
                // ckNam moves to the first slot and chkTKKy sits one pixel to its right, giving
                // two columns with ckNam first.
                if (chkTKhaiLanXBShow == false && 
                    chkTkhaiThangShow == false && 
                    chkTKKyShow != false && 
                    chkTKQuyShow == false && 
                    ckNamShow != false && 
                    chkTuThangDenThangShow == false && 
                    chkTKLanPSShow == false &&
                    chkTuQuyDenQuyShow == false)
                {
                    ckNam.Location = new Point(chkTKhaiLanXB.Location.X, ckNam.Location.Y);
                    chkTKKy.Location = new Point(ckNam.Location.X + 1, ckNam.Location.Y);
                    numberColCheckBox = 2;
                }
                else if (chkTkhaiThangShow != false &&
                        chkTKQuyShow != false && ckNamShow != false &&
                        chkTKLanPSShow != false)
                {
                    numberColCheckBox = 2;
                    Control parentNDCheckBox = ckNam.Parent;
                    parentNDCheckBox.Height = parentNDCheckBox.Height * 2 + ctrPadR - 5;
                    ckNam.Location = new Point(chkTKhaiLanXB.Location.X, ckNam.Location.Y);
                    chkTKQuy.Location = new Point(ckNam.Location.X + 1, ckNam.Location.Y);
                    chkTkhaiThang.Location = new Point(ckNam.Location.X, ckNam.Location.Y + chkTkhaiThang.Height + ctrPadR - 3);
                    chkTKLanPS.Location = new Point(ckNam.Location.X + 1, ckNam.Location.Y + chkTkhaiThang.Height + ctrPadR - 3);

                    // KieuKy 35 adds chkToChucKhaiThay as a shown third row and grows
                    // pnVT1_1CheckBox by that checkbox's height plus ctrPadR − 5.
                    if (strKieuKy == "35")
                    {
                        pnVT1_1CheckBox.Height = parentNDCheckBox.Height + chkToChucKhaiThay.Height + ctrPadR - 5;
                        pnVT1_1CheckBox.Controls.Add(chkToChucKhaiThay);
                        chkToChucKhaiThay.Visible = true;
                        chkToChucKhaiThay.Location = new Point(ckNam.Location.X, chkTkhaiThang.Location.Y + chkToChucKhaiThay.Height + ctrPadR - 3); ;
                    }
                    // KieuKy 42 adds chkToChucKhaiThay and grows the panel the same way, but
                    // leaves the checkbox's Visible state and location as they were.
                    if (strKieuKy == "42")
                    {
                        pnVT1_1CheckBox.Height = parentNDCheckBox.Height + chkToChucKhaiThay.Height + ctrPadR - 5;
                        pnVT1_1CheckBox.Controls.Add(chkToChucKhaiThay);
                    }
                }
                else
                {
                    // In every other combination, all eight checkboxes share chkTKhaiLanXB's row
                    // in a fixed one-pixel chain. The order is LanXB, Thang, Ky, Quy, Nam,
                    // TuThang, LanPS, TuQuy, laid out in three columns.
                    numberColCheckBox = 3;
                    int topSpace = chkTKhaiLanXB.Location.Y;
                    chkTkhaiThang.Location = new Point(chkTKhaiLanXB.Location.X + 1, topSpace);
                    chkTKKy.Location = new Point(chkTkhaiThang.Location.X + 1, topSpace);
                    chkTKQuy.Location = new Point(chkTKKy.Location.X + 1, topSpace);
                    ckNam.Location = new Point(chkTKQuy.Location.X + 1, topSpace);
                    chkTuThangDenThang.Location = new Point(ckNam.Location.X + 1, topSpace);
                    chkTKLanPS.Location = new Point(chkTuThangDenThang.Location.X + 1, topSpace);
                    chkTuQuyDenQuy.Location = new Point(chkTKLanPS.Location.X + 1, topSpace);
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged. numberColCheckBox then keeps whatever value it had
                // before the call.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        //pnVT1_2NgayThangQuyNam
        private void ShowDetailpnVT1_2NgayThangQuyNam(bool pnNgayShow, bool pnThangShow, bool pnKyShow, bool pnQuyShow, bool pnNamShow)
        {
            // Drawing of the panel is suspended while visibility changes and the sub-panels are
            // ranked by X in the order Ngay, Thang, Ky, Quy, Nam. Each one gets its predecessor's
            // X plus one.
            FormProcess.BeginControlUpdate(pnVT1_2NgayThangQuyNam);
            pnNam.Visible = pnNamShow;
            pnNgay.Visible = pnNgayShow;
            pnKy.Visible = pnKyShow;
            pnQuy.Visible = pnQuyShow;
            pnThang.Visible = pnThangShow;
            pnThang.Location = new System.Drawing.Point(pnNgay.Location.X + 1, pnThang.Location.Y);
            pnKy.Location = new System.Drawing.Point(pnThang.Location.X + 1, pnKy.Location.Y);
            pnQuy.Location = new System.Drawing.Point(pnKy.Location.X + 1, pnQuy.Location.Y);
            pnNam.Location = new System.Drawing.Point(pnQuy.Location.X + 1, pnNam.Location.Y);
            FormProcess.EndControlUpdate(pnVT1_2NgayThangQuyNam);
        }
        //pnVT1_3TuNgayDenNgay
        private void ShowDetailpnVT1_3TuNgayDenNgay(bool pnLanXuatBanShow, bool pnTuNgayShow, bool pnDenNgayShow, bool pnTuThangShow, bool pnDenThangShow)
        {
            // The update suspension here wraps WinSettings.myHTKKSystems, not the panel. The
            // sub-panels are chained by X in the order LanXuatBan, TuNgay, DenNgay, TuThang,
            // DenThang.
            FormProcess.BeginControlUpdate(WinSettings.myHTKKSystems);
            pnLanXuatBan.Visible = pnLanXuatBanShow;
            pnTuNgay.Visible = pnTuNgayShow;
            pnDenNgay.Visible = pnDenNgayShow;
            pnTuThang.Visible = pnTuThangShow;
            pnDenThang.Visible = pnDenThangShow;

            pnTuNgay.Location = new System.Drawing.Point(pnLanXuatBan.Location.X + 1, pnTuNgay.Location.Y);
            pnDenNgay.Location = new System.Drawing.Point(pnTuNgay.Location.X + 1, pnDenNgay.Location.Y);
            pnTuThang.Location = new System.Drawing.Point(pnDenNgay.Location.X + 1, pnTuThang.Location.Y);
            pnDenThang.Location = new System.Drawing.Point(pnTuThang.Location.X + 1, pnDenThang.Location.Y);
            FormProcess.EndControlUpdate(WinSettings.myHTKKSystems);
        }
        //pnVT1_5DanhMucNghe
        private void ShowDetailpnVT1_5DanhMucNghe(bool pnVT1_5DanhMucNgheShow)
        {
            pnVT1_5DanhMucNghe.Visible = pnVT1_5DanhMucNgheShow;
        }

        //pnMst
        private void ShowDetailpnMst(bool pnMst)
        {
            this.pnMst.Visible = pnMst;
        }

        //pnLoaiTien
        private void ShowDetailpnLoaiTien(bool pnLoaiTien)
        {
            this.pnLoaiTien.Visible = pnLoaiTien;
        }
        //pnMaHSDNHT
        private void ShowDetailpnMaHSDADT(bool pnMaHSDADT)
        {
            pnMaHSDNHT.Visible = pnMaHSDADT;
        }

        //pnSoTB
        private void ShowDetailpnSoTb(bool pnSoTb)
        {
            pnThongBao.Visible = pnSoTb;
        }
        //pnQuyetToan_LienTuc, pnRDLanDauBoXung, chkNgayLap
        private void ShowDetailpnVT1_4LanDauBoXung(bool pnQuyetToan_LienTuc, bool pnRDLanDauBoXungShow, bool pnNgayLapShow)
        {
            this.pnQuyetToan_LienTuc.Visible = pnQuyetToan_LienTuc;
            // pnRDLanDauBoXung's visibility changes only when WinSettings.MenuID does not occur
            // within the string "N7~". This test uses WinSettings.MenuID, while the next one uses
            // the form's menuID field.
            if ("N7~".IndexOf(WinSettings.MenuID) < 0)
                pnRDLanDauBoXung.Visible = pnRDLanDauBoXungShow;
            // Menus 47 and K7 always show pnQuyetToan_LienTuc at height 20, whatever the first
            // argument says. They show cbxCTDC and cbxLNDC and hide the two QT checkboxes.
            if (menuID == "47" || menuID == "K7")
            {
                this.pnQuyetToan_LienTuc.Height = 20;
                this.pnQuyetToan_LienTuc.Visible = true;
                cbxCTDC.Visible = true;
                cbxLNDC.Visible = true;
                chkQTTungNam_HoatDongLienTuc.Visible = false;
                chkQTNamDau_KhongHoatDongLienTuc.Visible = false;
            }
            pnNgayLap.Visible = pnNgayLapShow;

            // The Y chain puts pnRDLanDauBoXung one pixel below pnQuyetToan_LienTuc and pnNgayLap
            // one pixel below that. This sets their order in a Y sort.
            pnRDLanDauBoXung.Location = new System.Drawing.Point(pnRDLanDauBoXung.Location.X, this.pnQuyetToan_LienTuc.Location.Y + 1);
            pnNgayLap.Location = new System.Drawing.Point(pnNgayLap.Location.X, pnRDLanDauBoXung.Location.Y + 1);
        }

        //pnVT1
        private void ShowDetailpnVT1(bool pnVT1_1CheckBoxShow, bool pnVT1_2NgayThangQuyNamShow, bool pnVT1_3TuNgayDenNgayShow, bool pnVT1_5DanhMucNgheShow, bool pnVT1_4LanDauBoXungShow)
        {
            // Only visibility is set here. The sub-panels keep their current positions.
            pnVT1_1CheckBox.Visible = pnVT1_1CheckBoxShow;
            pnVT1_2NgayThangQuyNam.Visible = pnVT1_2NgayThangQuyNamShow;
            pnVT1_3TuNgayDenNgay.Visible = pnVT1_3TuNgayDenNgayShow;
            pnVT1_5DanhMucNghe.Visible = pnVT1_5DanhMucNgheShow;
            pnVT1_4LanDauBoXung.Visible = pnVT1_4LanDauBoXungShow;
        }
        //pnPhuLucKeKhai
        private void ShowDetailpnVT2_PhuLucKeKhai(bool pnVT2_PhuLucKeKhaiShow)
        {
            pnVT2_PhuLucKeKhai.Visible = pnVT2_PhuLucKeKhaiShow;
            // The appendix panel takes pnVT1's X and a Y one pixel past pnQuy's. The button panel
            // takes a Y one pixel past pnNam's, which ranks the two panels in any sort by Y.
            pnVT2_PhuLucKeKhai.Location = new System.Drawing.Point(pnVT1.Location.X, pnQuy.Location.Y + 1);
            pnVT3Button.Location = new System.Drawing.Point(pnVT2_PhuLucKeKhai.Location.X, pnNam.Location.Y + 1);
        }

        //pnChuyenNhuong
        private void ShowDetailpnVonChuyenNhuong(bool showChkToChucCaNhanChuyenNhuong, bool showChkDoanhNghiepChuyenNhuong)
        {
            // With both flags false, the panel is hidden and both boxes are cleared. Otherwise
            // exactly one box starts checked; if both flags are true, the organisation/individual
            // box wins. Both boxes stay enabled.
            if (showChkToChucCaNhanChuyenNhuong == false && showChkDoanhNghiepChuyenNhuong == false)
            {
                pnChuyenNhuong.Visible = false;
                chkToChucCaNhanChuyenNhuong.Checked = false;
                chkDoanhNghiepChuyenNhuong.Checked = false;
            }
            else
            {
                pnChuyenNhuong.Visible = true;
                if (showChkToChucCaNhanChuyenNhuong == true)
                {
                    chkToChucCaNhanChuyenNhuong.Checked = true;
                    chkToChucCaNhanChuyenNhuong.Enabled = true;
                    chkDoanhNghiepChuyenNhuong.Checked = false;
                    chkDoanhNghiepChuyenNhuong.Enabled = true;
                }
                else
                {
                    chkDoanhNghiepChuyenNhuong.Checked = true;
                    chkDoanhNghiepChuyenNhuong.Enabled = true;
                    chkToChucCaNhanChuyenNhuong.Checked = false;
                    chkToChucCaNhanChuyenNhuong.Enabled = true;
                }
                // The panel sits above pnVT1_2NgayThangQuyNam: its Y is that panel's Y minus its
                // height plus ctrPadR − 3.
                pnChuyenNhuong.Location = new System.Drawing.Point(pnVT1_2NgayThangQuyNam.Location.X, pnVT1_2NgayThangQuyNam.Location.Y - pnVT1_2NgayThangQuyNam.Height + ctrPadR - 3);
            }
        }

        //* Panel nơi nộp thuế của tờ khai *//
        // cboTinhShow, cboXaShow,cboCQTCucShow,cboCQTChiCucShow,typeNopCQT
        private void ShowDetailpnTinhCQT(bool cboTinhShow, bool cboXaShow, bool cboCQTCucShow, bool cboCQTChiCucShow, string typeNopCQT)
        {
            try
            {
                // The commune flag alone does not show pnTinhCQT. The panel is visible only when
                // the province, department-level or branch-level selector is requested.
                if (cboTinhShow == true || cboCQTCucShow == true || cboCQTChiCucShow == true)
                    pnTinhCQT.Visible = true;
                else
                    pnTinhCQT.Visible = false;

                //HIEN THI TINH
                cboTinh.Visible = cboTinhShow;
                lblTinh.Visible = cboTinhShow;
                //HIEN THI XA
                panel1.Visible = cboXaShow;
                cboXa.Visible = cboXaShow;
                lblXa.Visible = cboXaShow;
                //HIEN THI CQT CAP CUC
                cboCQTCuc.Visible = cboCQTCucShow;
                lblCQTCuc.Visible = cboCQTCucShow;
                //HIEN THI CQT CHI CUC
                cboCQTChiCuc.Visible = cboCQTChiCucShow;
                lblCQTChiCuc.Visible = cboCQTChiCucShow;
                //LOAD TINH, CQT, CHI CỤC THUẾ
                if (cboCQTCucShow == true || cboCQTChiCucShow == true)
                {
                    // The tax-office lists are loaded only when one of the two tax-office combos
                    // is shown.
                    getCQTCapCuc();
                    defaultCQT();
                }
                //Load tỉnh
                if (cboTinhShow == true)
                {
                    
                    Dictionary<string, string> dicTinhTP = new Dictionary<string, string>();
                    // The new province dictionary is used only when the commune combo is shown and
                    // NopTheoTinhCQT is "3". In all other cases, the older dicTinhTP list is used.
                    if(cboXaShow == true && WinSettings.ToKhaiInfo.NopTheoTinhCQT == "3")
                    {
                        dicTinhTP = new Dictionary<string, string>(HTKKWinDictionaryDiaDanh.dicTinhTPMoi);
                    }
                    else
                    {
                        dicTinhTP = new Dictionary<string, string>(HTKKWinDictionaryDiaDanh.dicTinhTP);
                    }
                    // dataCboTinh and the combo's list enumerate the same dictionary. After the
                    // "Chọn tỉnh" placeholder at index 0, combo index i matches dataCboTinh[i −
                    // 1].
                    dataCboTinh = dicTinhTP.ToList();
                    List<string> dataTemp = new List<string>();
                    dataTemp.Add("Chọn tỉnh");
                    dataTemp.AddRange(dicTinhTP.Keys.ToList());
                    cboTinh.DataSource = dataTemp;
                }
                // With NopTheoTinhCQT "3", the header's saved location is pushed into the combos.
                // This happens even when the province combo is hidden, and the called method
                // checks visibility itself.
                if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "3")
                {
                    loadDefaultTinhCqtTheoDiaBan();
                }
                //HIEN THI TINH HAY CQT HAY CA HAI
                if (typeNopCQT.Equals("2"))
                {
                    // Type "2" moves the branch-office row to the commune row's place and the
                    // department row to the province row's place. It then shrinks pnTinhCQT by
                    // both of those rows plus 20.
                    pnCCT.Location = new System.Drawing.Point(panel1.Location.X, panel1.Location.Y + 2);
                    pnCQTCuc.Location = new System.Drawing.Point(pnTinh.Location.X, pnTinh.Location.Y);
                    pnTinhCQT.Height = pnTinhCQT.Height - pnTinh.Height - panel1.Height - 20;
                }
                else if (typeNopCQT.Equals("1"))
                {
                    // Type "1" moves the branch-office row to the department row's old spot before
                    // the department row moves down to the commune row. It then shrinks pnTinhCQT
                    // by the province row plus 20. Each call subtracts from the current height, so
                    // repeated calls shrink the panel again.
                    pnCCT.Location = new System.Drawing.Point(pnCQTCuc.Location.X, pnCQTCuc.Location.Y + 10);
                    pnCQTCuc.Location = new System.Drawing.Point(panel1.Location.X, panel1.Location.Y + 5);
                    pnTinhCQT.Height = pnTinhCQT.Height - pnTinh.Height - 20;
                }
                else
                {
                    pnCQTCuc.Location = new System.Drawing.Point(pnCQTCuc.Location.X, pnCQTCuc.Location.Y + 5);
                    pnTinhCQT.Height = pnTinhCQT.Height - 20;
                }


                // Resize runs only after every row position and the final panel height are set.
                Resize();
            }
            catch (Exception e)
            {
                // A failure is only logged, so the panel can be left with some rows moved and
                // others not.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, e);
            }
        }

        private void loadDefaultTinhCqtTheoDiaBan()
        {

            // The commune and tax-office lists are reloaded only when the header has a province
            // name and the province combo is visible. The commune list is keyed by province code,
            // and both tax-office lists by the commune code.
            if (!string.IsNullOrEmpty(WinSettings.HTKKHeaderInfo.tenTinhNNT) && cboTinh.Visible)
            {
                cboTinh.Text = WinSettings.HTKKHeaderInfo.tenTinhNNT;

                cboXa.DataSource = HTKKWinDictionaryDiaDanh.getDanhMucPhuongXaMoi(WinSettings.HTKKHeaderInfo.maTinhNNT);
                cboCQTCuc.DataSource = GeneralFunctions.loadCqtCapCucTheoDiaBanXa(WinSettings.HTKKHeaderInfo.maXaPhuongNNT).Values.ToList();
                cboCQTChiCuc.DataSource = GeneralFunctions.loadCqtCapChiCucTheoDiaBanXa(WinSettings.HTKKHeaderInfo.maXaPhuongNNT).Values.ToList();
            }

            //Đẩy xã lên cboXa
            cboXa.Text = WinSettings.HTKKHeaderInfo.tenXaPhuongNNT;

            //Đẩy CQT cấp cục lên
            cboCQTCuc.Text = WinSettings.HTKKHeaderInfo.tenCQTCapCuc;

            //Đẩy CQT cấp chi cục lên
            cboCQTChiCuc.Text = _tenCQTNoiNop;

            //Đẩy tỉnh, xã,CQT cục,CQT chi cục tương ứng 
            WinSettings.TTPeriodInfo.TenTinh = WinSettings.HTKKHeaderInfo.tenTinhNNT;
            // The header's province, commune and department values, together with _tenCQTNoiNop
            // and _maCQTNoiNop, are copied into TTPeriodInfo.
            WinSettings.TTPeriodInfo.MaTinh = WinSettings.HTKKHeaderInfo.maTinhNNT;
            WinSettings.TTPeriodInfo.TenXa = WinSettings.HTKKHeaderInfo.tenXaPhuongNNT;
            WinSettings.TTPeriodInfo.MaXa = WinSettings.HTKKHeaderInfo.maXaPhuongNNT;
            WinSettings.TTPeriodInfo.tenCQTCapCuc = WinSettings.HTKKHeaderInfo.tenCQTCapCuc;
            WinSettings.TTPeriodInfo.maCQTCapCuc = WinSettings.HTKKHeaderInfo.maCQTCapCuc;
            WinSettings.TTPeriodInfo.tenCQTQuanLy = _tenCQTNoiNop;
            WinSettings.TTPeriodInfo.maCQTQuanLy = _maCQTNoiNop;
        }

        private void CheckedQTChanged(object sender, EventArgs e)
        {
            try
            {
                // A sender that is not a CheckBox falls back to a new default CheckBox, which is
                // unchecked, so the reset call still runs.
                CheckBox current = new CheckBox();
                if (sender is CheckBox)
                    current = (CheckBox)sender;
                ResetpnVT1_1CheckBox(current.Name, current.Checked, pnQuyetToan_LienTuc);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        //Xử lý sự kiện trên phụ lục kê khai
        private void chkChonPhuLucKeKhaiAll_CheckedChanged(object sender, EventArgs e)
        {
        }
        //v.v Kiểm tra chọn all trong spread
        private void axfpsPhuLucSetAllValues(bool value)
        {
            // Only unlocked rows take the new value, so rows locked by axfpsPhuLucLockAllValues
            // keep their state. The "select all" box is then set to match.
            for (int i = 0; i < axfpsPhuLuc.Sheets[0].RowCount; i++)
            {
                if (axfpsPhuLuc.Sheets[0].Cells[i, 0].Locked == false)
                    axfpsPhuLuc.Sheets[0].Cells[i, 0].Value = value;
            }
            chkChonPhuLucKeKhaiAll.Checked = value;
        }
        //v.v khoá ô
        private void axfpsPhuLucLockAllValues(bool value)
        {
            // Locks or unlocks the first cell of every row and disables the "select all" box while
            // the cells are locked.
            for (int i = 0; i < axfpsPhuLuc.Sheets[0].RowCount; i++)
            {
                axfpsPhuLuc.Sheets[0].Cells[i, 0].Locked = value;
            }
            chkChonPhuLucKeKhaiAll.Enabled = !value;
        }

        //Xử lý sự kiện cập nhật lại kỳ khi thay đổi ngày
        private void mskDay_Leave(object sender, EventArgs e)
        {
            try
            {
                // The day is padded to two digits first, so "5" becomes "05" before it is compared
                // with the stored period day.
                mskDay.Text = mskDay.Text.PadLeft(2, '0');
                //Xử lý sự kiện thay đổi ngày khi mở phụ lục kê khai
                if (pnVT2_PhuLucKeKhai.Visible)
                {
                    // The appendix spread reloads only when its panel is visible and the padded
                    // day differs from TTPeriodInfo.Ngay.
                    if (!mskDay.Text.Equals(WinSettings.TTPeriodInfo.Ngay))
                    {
                        LoadPhuLucSpread();
                    }
                }
                // The period is updated on every leave, whether or not the spread was reloaded.
                UpdatePeriodByVerSion();

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

/*
 * Configures the frmHTKKPeriod period panel for each kind of declaration. Each SetLayoutTo… method
 * calls the same panel helpers, ShowDetailpnVT1_1CheckBox through ShowDetailpnVT2_PhuLucKeKhai,
 * with its own pattern of flags, and then adjusts single controls for particular menuID codes. The
 * menu-specific branches all read the form's menuID field, so menuID must be set before a layout
 * method runs. Within a method the later call on a control wins, so menu-specific tweaks come
 * after the generic helper calls, and most methods end by calling Resize. Two layouts fill
 * cboKieuKy from an XML list, and ResetpnVT1_1CheckBox makes a panel's check boxes behave as a
 * one-of group.
 */
using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;
using TAX.HTKK.Business;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Utilities;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        /// <summary>
        /// Layout for the per-release form: only the first two flags of the check-box group are on,
        /// the industry list and appendix area are shown, and chkTKhaiLanXB is ticked last. This
        /// method does not call ShowDetailpnVT1_2NgayThangQuyNam or Resize, so it leaves both as
        /// they were.
        /// </summary>
        private void SetLayoutToKhaiLanXuatBanThang()
        {
            this.ShowDetailpnVT1_1CheckBox(true, true, false, false, false, false, false, false);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(true);
	        
	        // The tilde delimiters make this a whole-code match. For menuID K2 the search text
	        // ~K2~ is found, while a fragment such as 2 becomes ~2~ and is not found, because
	        // every code in the list is fenced by tildes.
	        if ("~K2~K3~J7~E6~E7~D7~".IndexOf("~" + menuID + "~") >= 0)
	        {
	            this.ShowDetailpnLoaiTien(true);
	        }
	        this.ShowDetailpnVT2_PhuLucKeKhai(true);
	        this.chkTKhaiLanXB.Checked = true;
        }

        /// <summary>
        /// Hides the check-box group, the industry list and the appendix area. It turns on the
        /// first, second and last flags of ShowDetailpnVT1_2NgayThangQuyNam and the first two flags
        /// of ShowDetailpnVT1_4LanDauBoXung.
        /// </summary>
        private void SetLayoutToKhaiLanCTLN()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(true, true, false, false, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(true, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
            this.Resize();
        }

        /// <summary>
        /// Year layout with only the last flag of ShowDetailpnVT1_2NgayThangQuyNam on and the
        /// appendix area shown, except for menu 95, which is reshaped below.
        /// </summary>
        private void SetLayoutToKhaiNam()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            // Menu 95 runs ShowDetailpnVT1_4LanDauBoXung again with its second flag on. It then
            // hides OptChinhthuc, OptBosung and pnNgayLap, keeps pnLan visible, and finally hides
            // the appendix area that was shown just above. These steps come after the generic
            // calls, so they are the final state for this menu.
            if (menuID == "95")
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
                this.OptChinhthuc.Visible = false;
                this.OptBosung.Visible = false;
                this.pnNgayLap.Visible = false;
                this.pnLan.Visible = true;
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            }
            this.Resize();
        }

        /// <summary>
        /// Year layout with a from/to date range, shown through the second and third flags of
        /// ShowDetailpnVT1_3TuNgayDenNgay. The industry list and the appendix area depend on menuID
        /// as tested below.
        /// </summary>
        private void SetLayoutToKhaiNamTuNgayDenNgay()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            // Menus 83, C6, C7 and Q7 get neither the industry list nor the appendix area. Every
            // other menu gets the appendix area, and the industry list is shown unless the menu is
            // N8, J3, H4, Q5 or Q6.
            if (((menuID != "83") && (menuID != "C6")) && ((menuID != "C7") && (menuID != "Q7")))
            {
                if (((menuID == "N8") || (menuID == "J3")) || (((menuID == "H4") || (menuID == "Q5")) || (menuID == "Q6")))
                {
                    this.ShowDetailpnVT1_5DanhMucNghe(false);
                }
                else
                {
                    this.ShowDetailpnVT1_5DanhMucNghe(true);
                }
                this.ShowDetailpnVT2_PhuLucKeKhai(true);
            }
            else
            {
                this.ShowDetailpnVT1_5DanhMucNghe(false);
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            }
            
            // Q7 has already taken the else branch above. Here it also has all its
            // ShowDetailpnVT1_4LanDauBoXung flags turned off, which replaces the call made at the
            // start of the method.
            if (menuID == "Q7")
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            }
            
            this.Resize();
        }

        /// <summary>
        /// Financial-statement year layout with a from/to date range; the appendix area is always
        /// shown and the industry list is always hidden.
        /// </summary>
        private void SetLayoutToKhaiNamTuNgayDenNgayBCTC()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
            // menuID 78 or 58 takes this branch, which turns on only the first flag of
            // ShowDetailpnVT1_4LanDauBoXung. Every other menu gets all of that group's flags off.
            if ("78,58".Contains(menuID))
            {
                this.ShowDetailpnVT1_4LanDauBoXung(true, false, false);
                this.ShowDetailpnVT1_5DanhMucNghe(false);
            }
            else
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
                this.ShowDetailpnVT1_5DanhMucNghe(false);
            }
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();
        }

        /// <summary>
        /// Quarter version of SetLayoutToKhaiNamTuNgayDenNgayBCTC. It differs only in that the
        /// fourth flag of ShowDetailpnVT1_2NgayThangQuyNam is also on, and it has no menu branches.
        /// </summary>
        private void SetLayoutToKhaiQuyBCTC()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, true, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();
        }

        /// <summary>
        /// Turns on the sixth and eighth check-box flags and the last two flags of
        /// ShowDetailpnVT1_3TuNgayDenNgay, and ticks chkTuThangDenThang near the end. For menus A4
        /// and 99 it also reveals pnMaHSDNHT and the industry panel.
        /// </summary>
        private void SetLayoutToKhaiDNHT()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, true, false, true);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, false);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            if ((menuID=="A4") || (menuID=="99"))
            {
                // The visibility and label changes sit between BeginControlUpdate and
                // EndControlUpdate on the shared WinSettings.myHTKKSystems object, and this block
                // keeps that pair balanced.
                FormProcess.BeginControlUpdate(WinSettings.myHTKKSystems);
                this.pnMaHSDNHT.Visible = true;
                // pnVT1_5DanhMucNghe is shown directly even though
                // ShowDetailpnVT1_5DanhMucNghe(false) ran above. This direct setting comes later,
                // so for these menus the panel appears with lblNganhKD set to message 0522 from
                // the message file.
                this.pnVT1_5DanhMucNghe.Visible = true;
                XMLMessage message = new XMLMessage(HTKKFile.MESSAGE_FILE);
                this.lblNganhKD.Text = message.GetMessage("0522");
                FormProcess.EndControlUpdate(WinSettings.myHTKKSystems);
            }
            
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.chkTuThangDenThang.Checked = true;
            this.Resize();
        }

        /// <summary>
        /// Adds the pnLoaiKyHoan panel and fills cboKieuKy from DM_KIEU_KY_HT.xml. Its A4/99 block
        /// matches the one in SetLayoutToKhaiDNHT, and only menu 99 shows the appendix area.
        /// </summary>
        private void SetLayoutToKhai01HT()
        {
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, false);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            ShowDetailpnVT1_5DanhMucNghe(false);

            pnLoaiKyHoan.Visible = true;
            XmlDataDocument xmldoc = new XmlDataDocument();
            // With no resolver, loading does not fetch external DTDs or entities that the file
            // refers to.
            xmldoc.XmlResolver = null;
            // The file is opened read-only under HTKKConfig.INTERFACE_INI. If it is missing, the
            // FileStream constructor throws FileNotFoundException, nothing after this line in the
            // method runs, and the combo keeps its previous contents.
            FileStream fs =
                new FileStream(HTKKConfig.INTERFACE_INI + "\\DM_KIEU_KY_HT.xml",
                               FileMode.Open, FileAccess.Read);
            xmldoc.Load(fs);
            // Every element named Item is read, at any depth in the document.
            XmlNodeList xmlnode = xmldoc.GetElementsByTagName("Item");
            Dictionary<string, string> dmKieuKyHT = new Dictionary<string, string>();
            foreach (XmlNode item in xmlnode)
            {
                // If an Item has no Value attribute, the indexer returns null and this line throws
                // NullReferenceException.
                string value = item.Attributes["Value"].Value;
                // Value holds a key and a display text joined by ###. For 2###Text the split gives
                // [2, Text], so key 2 maps to Text. Parts after the second are ignored, and values
                // with no ### give one part and are skipped.
                string[] arrKieuKy = Regex.Split(value, "###");
                if (arrKieuKy.Length < 2)
                    continue;
                // Dictionary.Add throws ArgumentException on a repeated key, so two Items with the
                // same first part stop the load. For menu H6 only values whose whole string starts
                // with 1 are kept: 1###X and 12###Y pass, 2###Z does not.
                if(menuID != "H6")
                    dmKieuKyHT.Add(arrKieuKy[0], arrKieuKy[1]);
                else
                {
                    if(value.StartsWith("1"))
                        dmKieuKyHT.Add(arrKieuKy[0], arrKieuKy[1]);
                }
            }
            if (dmKieuKyHT != null && dmKieuKyHT.Count > 0)
            {
                // The BindingSource lists the dictionary's KeyValuePair entries, so DisplayMember
                // and ValueMember name their Value and Key properties, and the selected value is
                // the first part of the split text. When no entry survives, the combo is not
                // rebound.
                this.cboKieuKy.DataSource = new BindingSource(dmKieuKyHT, null);
                this.cboKieuKy.DisplayMember = "Value";
                this.cboKieuKy.ValueMember = "Key";
                this.cboKieuKy.Refresh();
            }
            if ((menuID == "A4") || (menuID == "99"))
            {
                FormProcess.BeginControlUpdate(WinSettings.myHTKKSystems);
                this.pnMaHSDNHT.Visible = true;
                this.pnVT1_5DanhMucNghe.Visible = true;
                XMLMessage message = new XMLMessage(HTKKFile.MESSAGE_FILE);
                this.lblNganhKD.Text = message.GetMessage("0522");
                FormProcess.EndControlUpdate(WinSettings.myHTKKSystems);
               
            }

            // Only menu 99 gets the appendix area here. A4 shares the block above but not this
            // step.
            if (menuID == "99")
                this.ShowDetailpnVT2_PhuLucKeKhai(true);
            else
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            this.Resize();
        }
        /// <summary>
        /// Same steps as SetLayoutToKhai01HT, but it reads DM_KIEU_KY_HT_02.xml, has no A4/99 panel
        /// block and always shows the appendix area. The H6 filter, the ### parsing and the
        /// duplicate-key behaviour are the same.
        /// </summary>
        private void SetLayoutToKhai02HT()
        {
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, false);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            ShowDetailpnVT1_5DanhMucNghe(false);
            pnLoaiKyHoan.Visible = true;
            XmlDataDocument xmldoc = new XmlDataDocument();
            xmldoc.XmlResolver = null;
            FileStream fs =
                new FileStream(HTKKConfig.INTERFACE_INI + "\\DM_KIEU_KY_HT_02.xml",
                               FileMode.Open, FileAccess.Read);
            xmldoc.Load(fs);
            XmlNodeList xmlnode = xmldoc.GetElementsByTagName("Item");
            Dictionary<string, string> dmKieuKyHT = new Dictionary<string, string>();
            foreach (XmlNode item in xmlnode)
            {
                string value = item.Attributes["Value"].Value;
                string[] arrKieuKy = Regex.Split(value, "###");
                if (arrKieuKy.Length < 2)
                    continue;
                if (menuID != "H6")
                    dmKieuKyHT.Add(arrKieuKy[0], arrKieuKy[1]);
                else
                {
                    if (value.StartsWith("1"))
                        dmKieuKyHT.Add(arrKieuKy[0], arrKieuKy[1]);
                }
            }
            FormProcess.BeginControlUpdate(WinSettings.myHTKKSystems);
            FormProcess.EndControlUpdate(WinSettings.myHTKKSystems);
            if (dmKieuKyHT != null && dmKieuKyHT.Count > 0)
            {
                this.cboKieuKy.DataSource = new BindingSource(dmKieuKyHT, null);
                this.cboKieuKy.DisplayMember = "Value";
                this.cboKieuKy.ValueMember = "Key";
                this.cboKieuKy.Refresh();
            }

            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();
        }
        /// <summary>
        /// Year layout with a month range. The appendix area is shown only for menus 97, H4 and C8.
        /// Menu L9 has its ShowDetailpnVT1_3TuNgayDenNgay flags turned off again, and menu B8 ties
        /// two notice fields to OptChinhthuc.
        /// </summary>
        private void SetLayoutToKhaiNamTuThangDenThang()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            if (((menuID == "97") || (menuID == "H4")) || (menuID == "C8"))
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(true);
            }
            else
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            }
            if ((menuID == "L9"))
            {
                this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            }
            if (menuID == "B8")
            {
                // OptChinhthuc is read once, when the layout is applied. When it is checked,
                // txtSoTb and mskNgayTb are disabled and emptied; when unchecked, they stay
                // enabled with their current text. This method does not react to later changes of
                // the option.
                this.txtSoTb.Enabled=!OptChinhthuc.Checked;
                this.mskNgayTb.Enabled = !OptChinhthuc.Checked;
                if (OptChinhthuc.Checked)
                {
                    this.txtSoTb.Text = "";
                    this.mskNgayTb.Text = "";
                }
            }
            
            this.Resize();
        }

        /// <summary>
        /// Turns on the fourth and fifth check-box flags and ticks ckNam. It then shows the
        /// month-range flags, the industry list and the appendix area for every menu.
        /// </summary>
        private void SetLayoutToKhaiNamQuy_BSTuThangDenThangDmnnPl()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, true, true, false, false, false);
            this.ckNam.Checked = true;
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(true);
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();
        }

        /// <summary>
        /// Like SetLayoutToKhaiNamQuy_BSTuThangDenThangDmnnPl, except that all
        /// ShowDetailpnVT1_3TuNgayDenNgay flags are off and the industry list and appendix area are
        /// hidden.
        /// </summary>
        private void SetLayoutToKhaiNamQuy()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, true, true, false, false, false);
            this.ckNam.Checked = true;
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
            this.Resize();
        }

        /// <summary>
        /// Quarter layout with a month range: the fourth and fifth flags of
        /// ShowDetailpnVT1_2NgayThangQuyNam and the last two flags of
        /// ShowDetailpnVT1_3TuNgayDenNgay are on. Only the second flag of
        /// ShowDetailpnVT1_4LanDauBoXung is on, and the industry list and appendix area are hidden.
        /// </summary>
        private void SetLayoutToKhaiQuyBSTuThangDenThang()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, true, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
            this.Resize();
        }

        /// <summary>
        /// Only the first, second and fifth flags of ShowDetailpnVT1_2NgayThangQuyNam stay on and
        /// every other group is off. This method ends without calling Resize.
        /// </summary>
        private void SetLayoutToKhaiKhongCoForm()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(true, true, false, false, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
        }

        /// <summary>
        /// Quarter layout with the date-range flags (second and third) of
        /// ShowDetailpnVT1_3TuNgayDenNgay on, and every ShowDetailpnVT1_4LanDauBoXung flag off.
        /// </summary>
        private void SetLayoutToKhaiQuyBSTuThangDenThangOnly()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, true, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
            this.Resize();
        }

        /// <summary>
        /// Turns on the second and seventh check-box flags and ticks chkTkhaiThang before the
        /// period group is shown. The industry list and appendix area are shown for every menu.
        /// </summary>
        private void SetLayoutToKhaiThangLanPS_BS_DMNN_PL()
        {
            this.ShowDetailpnVT1_1CheckBox(false, true, false, false, false, false, true, false);
            this.chkTkhaiThang.Checked = true;
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, true, false, false, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(true);
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();
        }

        /// <summary>
        /// The currency panel uses the same tilde list as SetLayoutToKhaiLanXuatBanThang. E3 is the
        /// only menu whose appendix area is hidden.
        /// </summary>
        private void SetLayoutToKhaiNam_BS_TuThang_DenThang_DMNN_PL()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ckNam.Checked = true;
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(true);
	        
	        if ("~K2~K3~J7~E6~E7~D7~".IndexOf("~" + menuID + "~") >= 0)
	        {
	            this.ShowDetailpnLoaiTien(true);
	        }
            if (menuID == "E3")
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            }
            else
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(true);
            }
            this.Resize();
        }

        /// <summary>
        /// Unlike the other layouts, this one hides two panels directly and calls none of the
        /// helpers. Any exception is logged with the method name obtained by reflection and then
        /// swallowed, so the form carries on with whatever was hidden before the failure.
        /// </summary>
        private void SetLayoutToKhaiQTTNCN()
        {
            try
            {
                this.pnVT1_1CheckBox.Visible = false;
                this.pnQuyetToan_LienTuc.Visible = false;
            }
            catch (Exception exception1)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exception1);
            }
        }

        /// <summary>
        /// Year layout with the month-range flags on and the first/supplementary group, industry
        /// list and appendix area all off, with no menu branches.
        /// </summary>
        private void SetLayoutToKhaiNamTuThangDenThangNone()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
            this.Resize();
        }

        private void SetLayoutToKhaiNamNone()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            // menuID B2, O9 and M1 get all ShowDetailpnVT1_4LanDauBoXung flags off, and every
            // other menu gets the second flag on. Menu 29 alone gets the appendix area.
            if (menuID == "B2" || menuID == "O9" || menuID == "M1")//--Đăng ký thuế GTGT
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            }
            else
                this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            if (menuID == "29")
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(true);
            }
            else
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            }
            // For L9, I1 and I2 the pnVT1_3TuNgayDenNgay panel is shown again after the helper
            // call above, holding pnLanXuatBan with lblLanXuat relabelled. Because this comes
            // after that call, it is the final setting for these menus.
            if (menuID == "L9" || menuID == "I1" || menuID == "I2")
            {
                this.pnVT1_3TuNgayDenNgay.Visible = true;
                this.pnLanXuatBan.Visible = true;
                this.lblLanXuat.Text = "Số lần nộp";
            }
            this.Resize();
        }

        /// <summary>
        /// Year layout in which menus 63 and L1 get the first two ShowDetailpnVT1_4LanDauBoXung
        /// flags and a single visible check box in pnQuyetToan_LienTuc. Other menus get only the
        /// second flag.
        /// </summary>
        private void SetLayoutToKhaiNamCoNgayLapKHBS()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            if (menuID == "63" || menuID == "L1")
            {
                this.ShowDetailpnVT1_4LanDauBoXung(true, true, false);
                // Only chk_CoSoThanhLap stays visible in pnQuyetToan_LienTuc, so the panel is set
                // to that box's height plus 10 pixels: a 17-pixel box gives 27. The box is
                // unchecked each time the layout is applied.
                this.pnQuyetToan_LienTuc.Height = this.chk_CoSoThanhLap.Height + 10;
                this.chk_CoSoThanhLap.Visible = true;
                this.chk_CoSoThanhLap.Checked = false;
                this.chkQTNamDau_KhongHoatDongLienTuc.Visible = false;
                this.chkQTTungNam_HoatDongLienTuc.Visible = false;
                // L1 relabels the box; 63 keeps its existing text.
                if (menuID == "L1")
                {
                    this.chk_CoSoThanhLap.Text = "Khai cho ĐĐKD mới thành lập trong năm";
                }
            }
            else
                this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
            this.Resize();
        }
        /// <summary>
        /// Uses ResetpnVT1_2NgayThangQuyNam instead of ShowDetailpnVT1_2NgayThangQuyNam, after
        /// turning on the fifth and seventh check-box flags and ticking ckNam. Menus 55 and T5 show
        /// the appendix area.
        /// </summary>
        private void SetLayoutToKhaiNamLanPhatSinh()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, true, false, true, false);
            this.ckNam.Checked = true;
            this.ResetpnVT1_2NgayThangQuyNam();
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            if ((menuID == "55") ||( menuID == "T5"))
            {
                // dung chung nhomform 52 - level
                this.ShowDetailpnVT2_PhuLucKeKhai(true);
            }
            else
            {
                // dung chung nhomform 52 - level
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            }
            // T5 runs ShowDetailpnVT1_3TuNgayDenNgay again with its second and third flags on,
            // replacing the all-off call earlier in the method.
            if (menuID == "T5")
            {
                this.ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
            }
            this.Resize();
        }

        private void SetLayoutToKhaiQuy()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, true, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            // Menus 66 and B1 turn off the first/supplementary group, the industry list and the
            // appendix area. Other menus keep the second ShowDetailpnVT1_4LanDauBoXung flag. They
            // hide the industry list only for J2, K5, J4 and N7, and hide the appendix area only
            // for E9 and N7, so N7 loses both.
            if (menuID == "66" || menuID == "B1")
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
                this.ShowDetailpnVT1_5DanhMucNghe(false);
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            }
            else
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
                if (menuID == "J2" || menuID == "K5" || menuID == "J4" || menuID == "N7")//tien chap & thuong serial da sua
                {
                    this.ShowDetailpnVT1_5DanhMucNghe(false);
                }
                else
                this.ShowDetailpnVT1_5DanhMucNghe(true);

                // dung chung nhomform 52
                if (menuID == "E9" || menuID == "N7")//tien chap & tien chap nhomform 52
                {
                    this.ShowDetailpnVT2_PhuLucKeKhai(false);
                }
                else
                {
                    this.ShowDetailpnVT2_PhuLucKeKhai(true);
                }

            }
            this.Resize();
        }

        private void SetLayoutToKhaiQuyTuNgayDenNgay()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, true, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
            // Only menu 38 keeps the second ShowDetailpnVT1_4LanDauBoXung flag. Menus 13, 14, B1
            // and B7 hide the appendix area, and all others show it.
            if (menuID == "38")
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            }
            else
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            }
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            // dung chung nhomform 52
            if (((menuID == "13") || (menuID == "14")) || ((menuID == "B1") || (menuID == "B7")))
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            }
            else
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(true);
            }
            this.Resize();
        }

        /// <summary>
        /// Turns on the fourth and sixth check-box flags and ticks chkTKQuy last. It calls neither
        /// ShowDetailpnVT1_2NgayThangQuyNam nor Resize, so this method leaves that group as it was.
        /// </summary>
        private void SetLayoutToKhaiQuyTuThangDenThang()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, true, false, true, false, false);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
            this.chkTKQuy.Checked = true;
        }

        private void SetLayoutToKhaiThang()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, true, false, false, true);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            // Appending ; to menuID and searching in T3; makes code T3 take this branch, which
            // turns every ShowDetailpnVT1_4LanDauBoXung flag off. G9 alone shows the appendix area
            // below.
            if ("T3;".Contains(menuID + ";"))
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);//Tien chap tu nhom form 52
            }
            else
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            }
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            if (menuID == "G9")
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(true);
            }
            else
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            }
            this.Resize();
        }

        /// <summary>
        /// Menus 90 and N9 show the appendix area. This method does not call
        /// ShowDetailpnVT1_2NgayThangQuyNam or Resize.
        /// </summary>
        private void SetLayoutToKhaiThangLanPhatSinh()
        {
            this.ShowDetailpnVT1_1CheckBox(false, true, false, false, false, false, true, false);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            if ((menuID == "90") || (menuID == "N9"))
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(true);
            }
            else
            {
                this.ShowDetailpnVT2_PhuLucKeKhai(false);
            }
            this.chkTkhaiThang.Checked = true;
            // G3 relabels chkTKLanPS and chkTkhaiThang and turns the ShowDetailpnVT1_4LanDauBoXung
            // flags off. It then shows pnLanXuatBan inside pnVT1_3TuNgayDenNgay with a new label.
            // These steps come after the generic calls and chkTkhaiThang being ticked, so they
            // stand.
            if (menuID == "G3")
            {
                this.chkTKLanPS.Text = "Lần đầu";
                this.chkTkhaiThang.Text = "Định kỳ";
                this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
                this.pnVT1_3TuNgayDenNgay.Visible = true;
                this.pnLanXuatBan.Visible = true;
                this.lblLanXuat.Text = "Lần gửi";
            }
        }

        /// <summary>
        /// Turns on the second and fourth check-box flags, ticks chkTkhaiThang and resets the
        /// period group. Menus L7 and L8 hide the industry list, while every menu shows the
        /// appendix area.
        /// </summary>
        private void SetLayoutToKhaiThangQuy()
        {
            this.ShowDetailpnVT1_1CheckBox(false, true, false, true, false, false, false, false);
            this.chkTkhaiThang.Checked = true;
            this.ResetpnVT1_2NgayThangQuyNam();
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);

            if (menuID == "L7" || menuID == "L8")
            {
                this.ShowDetailpnVT1_5DanhMucNghe(false);
            }
            else
            {
                this.ShowDetailpnVT1_5DanhMucNghe(true);
            }
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();
        }

        /// <summary>
        /// Same as SetLayoutToKhaiThangQuy except that the industry list is hidden for every menu.
        /// </summary>
        private void SetLayoutToKhaiThangQuyKhongDMNN()
        {
            this.ShowDetailpnVT1_1CheckBox(false, true, false, true, false, false, false, false);
            this.chkTkhaiThang.Checked = true;
            this.ResetpnVT1_2NgayThangQuyNam();
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();
        }

        private void SetLayoutToKhaiThangQuyTuNgayDenNgay()
        {
            this.ShowDetailpnVT1_1CheckBox(false, true, false, true, false, false, false, false);
            // M4 turns the from/to flags off but shows pnVT1_3TuNgayDenNgay again with only
            // pnLanXuatBan and a new label. Other menus get the second and third flags of that
            // group. chkTKQuy is ticked last.
            if (menuID.Equals("M4"))
            {
                this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
                this.pnVT1_3TuNgayDenNgay.Visible = true;
                this.pnLanXuatBan.Visible = true;
                this.lblLanXuat.Text = "Tờ khai số";
            }
            else
                this.ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);

            this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.chkTKQuy.Checked = true;
        }

        private void SetLayoutToKhaiThangQuyLanPhatSinh()
        {
            this.ShowDetailpnVT1_1CheckBox(false, true, false, true, false, false, true, false);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            // Menus 71 and D4 also show pnThuHo. Nothing in this method hides it for other menus.
            if (menuID == "71" || menuID == "D4")
            {
                this.pnThuHo.Visible = true;
            }
            this.ShowDetailpnVT2_PhuLucKeKhai(false);
            this.chkTkhaiThang.Checked = true;
        }

        /// <summary>
        /// Date-range layout: the second and third flags of ShowDetailpnVT1_3TuNgayDenNgay are on,
        /// the whole ShowDetailpnVT1_2NgayThangQuyNam group is off, and the appendix area is shown.
        /// </summary>
        private void SetLayoutToKhaiTuNgayDenNgay()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, false);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();
        }

        /// <summary>
        /// Turns every helper group off and also hides the whole pnVT1 panel, so only the appendix
        /// area remains.
        /// </summary>
        private void SetLayoutThemPhuLuc()
        {
            this.ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            this.ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, false);
            this.ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            this.ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            this.ShowDetailpnVT1_5DanhMucNghe(false);
            this.pnVT1.Visible = false;
            this.ShowDetailpnVT2_PhuLucKeKhai(true);
            this.Resize();
        }

        /// <summary>
        /// Makes the check boxes in pn act as a one-of group. With value true, meaning nameControl
        /// was just checked, every other CheckBox in pn is unchecked, whether visible or not. With
        /// value false, meaning it was just unchecked, the visible check boxes are counted. Only
        /// when exactly two are visible is the other one checked, so a pair never ends with both
        /// cleared; with three or more visible nothing is rechecked.
        /// </summary>
        private void ResetpnVT1_1CheckBox(string nameControl, bool value, System.Windows.Forms.Panel pn)
        {
            System.Windows.Forms.Control control;
            //kiem tra checkbox tiep theo
            if (value)
            {
                // Matching is by control Name, so nameControl must be the Name of a box in pn. A
                // name not found there clears every box.
                foreach (object controlLoopVariable in pn.Controls)
                {
                    control = ((System.Windows.Forms.Control)(controlLoopVariable));
                    if (control is System.Windows.Forms.CheckBox)
                    {
                        if (control.Name != nameControl)
                        {
                            System.Windows.Forms.CheckBox ck = (System.Windows.Forms.CheckBox)control;
                            ck.Checked = false;
                        }
                    }
                }
            }

            //kiem tra 1 checkbox duy nhat
            if (!value)
            {
                int dem = 0;

                //count so checkbox
                foreach (object controlLoopVariable in pn.Controls)
                {
                    control = ((System.Windows.Forms.Control)(controlLoopVariable));
                    // Hidden check boxes are not counted, so a panel with four boxes of which two
                    // are hidden counts as a pair.
                    if ((control.Visible) && (control is System.Windows.Forms.CheckBox))
                    {
                        dem = dem + 1;
                    }
                }
                //nếu so checkbox bang 2 -> checkbox kia duoc check
                if (dem == 2)
                {
                    foreach (object controlLoopVariable in pn.Controls)
                    {
                        control = ((System.Windows.Forms.Control)(controlLoopVariable));
                        // Here the test compares the exact type name, so only plain CheckBox
                        // controls are rechecked. The count above used "is", which also counts
                        // subclasses.
                        if ((control.Name != nameControl) & (control.Visible) & (control.GetType().ToString() == "System.Windows.Forms.CheckBox"))
                        {
                            System.Windows.Forms.CheckBox ck = (System.Windows.Forms.CheckBox)control;
                            ck.Checked = true;
                        }
                    }
                }
            }
        }
    }
}

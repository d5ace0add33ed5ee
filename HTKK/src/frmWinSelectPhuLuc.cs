using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    /// <summary>
    /// Adds appendices to the open declaration (btnThemPhuLuc, in frmWinToKhai.panelChild): the
    /// menu's Active appendix sheets not yet in DicSheet are listed; the ticked ones are read
    /// from their template and laid out on their sheet of the grid.
    /// </summary>
    public class frmWinSelectPhuLuc : Form
    {
        FpSpread winFpSpread;
        private XmlNodeList elemList;
        private List<int> listIndex = new List<int>();
        private CheckedListBox lstPhuLuc;
        private Button btnDongY;
        private Button btnDong;
        private IContainer components = null;

        public frmWinSelectPhuLuc(FpSpread winFpSpread)
        {
            InitializeComponent();
            this.winFpSpread = winFpSpread;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(WinSettings.xmlMenuNode.OuterXml);
            elemList = doc.GetElementsByTagName("Sheet");
            for (int i = 1; i < elemList.Count; i++)
            {
                string sheetName = elemList[i].Attributes["SheetName"] == null ? "" : elemList[i].Attributes["SheetName"].Value;
                if (elemList[i].Attributes["Active"] == null || sheetName.Contains("KHBS") || WinSettings.DicSheet.ContainsKey(sheetName))
                    continue;
                string caption = elemList[i].Attributes["Caption"] == null ? sheetName : elemList[i].Attributes["Caption"].Value;
                lstPhuLuc.Items.Add(caption);
                listIndex.Add(i);
            }
        }

        private void btnDongY_Click(object sender, EventArgs e)
        {
            try
            {
                winFpSpread.SuspendLayout();
                int lastAdded = -1;
                foreach (int item in lstPhuLuc.CheckedIndices)
                {
                    int i = listIndex[item];
                    if (i >= winFpSpread.Sheets.Count)
                        continue;
                    WinSettings.DicSheet.Add(elemList[i].Attributes["SheetName"].Value, 2);
                    while (WinSettings.ToKhaiInfo.SheetInfos.Count <= i)
                        WinSettings.ToKhaiInfo.SheetInfos.Add(null);
                    HTKKCMCSheetInfo sheetInfo = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, elemList, i, true, WinSettings.TTPeriodInfo);
                    WinSettings.ToKhaiInfo.SheetInfos[i] = sheetInfo;
                    WinSpreadProcess.ProcessSheet(i, winFpSpread, WinSettings.ToKhaiInfo.SheetInfos);
                    winFpSpread.Sheets[i].Visible = true;
                    lastAdded = i;
                }
                winFpSpread.ResumeLayout();
                if (lastAdded >= 0)
                    winFpSpread.ActiveSheetIndex = lastAdded;
                this.Close();
            }
            catch (Exception ex)
            {
                winFpSpread.ResumeLayout();
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void btnDong_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void frmWinSelectPhuLuc_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                FormProcess.ChildFormClosed(WinSettings.myWinToKhai, WinSettings.myWinToKhai.panelChild);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lstPhuLuc = new CheckedListBox();
            this.btnDongY = new Button();
            this.btnDong = new Button();
            this.SuspendLayout();
            this.lstPhuLuc.CheckOnClick = true;
            this.lstPhuLuc.Location = new System.Drawing.Point(10, 10);
            this.lstPhuLuc.Name = "lstPhuLuc";
            this.lstPhuLuc.Size = new System.Drawing.Size(420, 150);
            this.btnDongY.Location = new System.Drawing.Point(135, 170);
            this.btnDongY.Name = "btnDongY";
            this.btnDongY.Size = new System.Drawing.Size(80, 25);
            this.btnDongY.Text = "Đồng ý";
            this.btnDongY.Click += new System.EventHandler(this.btnDongY_Click);
            this.btnDong.Location = new System.Drawing.Point(225, 170);
            this.btnDong.Name = "btnDong";
            this.btnDong.Size = new System.Drawing.Size(80, 25);
            this.btnDong.Text = "Đóng";
            this.btnDong.Click += new System.EventHandler(this.btnDong_Click);
            this.ClientSize = new System.Drawing.Size(440, 205);
            this.Controls.Add(this.lstPhuLuc);
            this.Controls.Add(this.btnDongY);
            this.Controls.Add(this.btnDong);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "frmWinSelectPhuLuc";
            this.Text = "Chọn phụ lục";
            this.FormClosed += new FormClosedEventHandler(this.frmWinSelectPhuLuc_FormClosed);
            this.ResumeLayout(false);
        }
    }
}

using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;

namespace HTKK.Forms
{
    /// <summary>
    /// The start screen (shown again when the taxpayer's header was removed): the tax code to
    /// work for; its folder under DATAFILES is made and the main window opens.
    /// </summary>
    public class frmFormStart : Form
    {
        private Label lblMst;
        private TextBox txtMst;
        private Button btnDongY;
        private Button btnDong;
        private IContainer components = null;

        public frmFormStart()
        {
            InitializeComponent();
        }

        private void btnDongY_Click(object sender, EventArgs e)
        {
            try
            {
                // Hyphens are dropped before the check, so "0123-456" and "0123456" give the same
                // code and the same folder.
                string mst = txtMst.Text.Trim().Replace("-", "");
                if (!ValidateBase.CheckMaSoThue(mst))
                {
                    frmMessage v_frmMsg = new frmMessage("0047", "3", "1", "Thông báo");
                    v_frmMsg.ShowDialog();
                    this.txtMst.Focus();
                    return;
                }
                WinSettings.HTKKHeaderInfo.mst = mst;
                // The code becomes a folder name only after it passes the check. An existing
                // folder is left as it is.
                Directory.CreateDirectory(HTKKConfig.DATAFILES + "\\" + mst);
                this.Hide();
                // A live main window is reused and shown without blocking. Otherwise a new one
                // runs modally, and this form closes only once that window closes.
                if (WinSettings.myHTKKSystems != null && !WinSettings.myHTKKSystems.IsDisposed)
                {
                    WinSettings.myHTKKSystems.toolStripStatusMST.Text = mst;
                    WinSettings.myHTKKSystems.Show();
                }
                else
                    new frmHTKKSystems().ShowDialog();
                this.Close();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void btnDong_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblMst = new Label();
            this.txtMst = new TextBox();
            this.btnDongY = new Button();
            this.btnDong = new Button();
            this.SuspendLayout();
            this.lblMst.Location = new System.Drawing.Point(12, 15);
            this.lblMst.Name = "lblMst";
            this.lblMst.Size = new System.Drawing.Size(80, 20);
            this.lblMst.Text = "Mã số thuế";
            this.txtMst.Location = new System.Drawing.Point(95, 12);
            this.txtMst.MaxLength = 14;
            this.txtMst.Name = "txtMst";
            this.txtMst.Size = new System.Drawing.Size(160, 20);
            this.btnDongY.Location = new System.Drawing.Point(50, 45);
            this.btnDongY.Name = "btnDongY";
            this.btnDongY.Size = new System.Drawing.Size(80, 25);
            this.btnDongY.Text = "Đồng ý";
            this.btnDongY.Click += new EventHandler(this.btnDongY_Click);
            this.btnDong.Location = new System.Drawing.Point(140, 45);
            this.btnDong.Name = "btnDong";
            this.btnDong.Size = new System.Drawing.Size(80, 25);
            this.btnDong.Text = "Đóng";
            this.btnDong.Click += new EventHandler(this.btnDong_Click);
            this.AcceptButton = this.btnDongY;
            this.ClientSize = new System.Drawing.Size(270, 82);
            this.Controls.AddRange(new Control[] { this.lblMst, this.txtMst, this.btnDongY, this.btnDong });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmFormStart";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Hỗ trợ kê khai thuế";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

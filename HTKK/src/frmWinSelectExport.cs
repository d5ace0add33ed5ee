using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    /// <summary>
    /// Export of the open declaration (opened in frmWinToKhai.panelChild by cmdExport): the user
    /// chooses where the XML goes; it is written by WinDoWorkExportXML, which checks it against
    /// the form's XSD first.
    /// </summary>
    public class frmWinSelectExport : Form
    {
        FpSpread winFpSpread;
        private Label lblFile;
        private TextBox txtFileName;
        private Button btnBrow;
        private Button btnKetXuat;
        private Button btnDong;
        private IContainer components = null;

        public frmWinSelectExport(FpSpread winFpSpread)
        {
            InitializeComponent();
            this.winFpSpread = winFpSpread;
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            txtFileName.Text = Path.Combine(folder, (string.IsNullOrEmpty(WinSettings.ToKhaiInfo.FileNameExport) ? "ToKhai" : WinSettings.ToKhaiInfo.FileNameExport) + ".xml");
        }

        private void btnBrow_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "XML (*.xml)|*.xml";
            dlg.FileName = Path.GetFileName(txtFileName.Text);
            if (dlg.ShowDialog() == DialogResult.OK)
                txtFileName.Text = dlg.FileName;
        }

        /// <summary>
        /// "" from the export is success (message 0280); 0279 is an XML the schema refuses (the
        /// reasons from log_valid.txt are shown); 0281 any other failure.
        /// </summary>
        private void btnKetXuat_Click(object sender, EventArgs e)
        {
            try
            {
                string fileName = txtFileName.Text.Trim();
                if (fileName == "")
                    return;
                string flag = WinDoWorkEvent.WinDoWorkExportXML(winFpSpread, fileName);
                if (flag == "")
                {
                    frmMessage msg = new frmMessage("0280", "3", "3", "Thông báo");
                    msg.ShowDialog();
                    this.Close();
                }
                else if (flag == "0279")
                {
                    string log = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\log_valid.txt";
                    string detail = File.Exists(log) ? HTKKFile.LoadFile(log) : "";
                    frmMessageForm frm = new frmMessageForm(flag, "3", "Chi tiết lỗi", detail);
                    frm.ShowDialog();
                }
                else
                {
                    frmMessage msg = new frmMessage(flag, "3", "3", "Thông báo");
                    msg.ShowDialog();
                }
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

        private void frmWinSelectExport_FormClosed(object sender, FormClosedEventArgs e)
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
            this.lblFile = new Label();
            this.txtFileName = new TextBox();
            this.btnBrow = new Button();
            this.btnKetXuat = new Button();
            this.btnDong = new Button();
            this.SuspendLayout();
            this.lblFile.Location = new System.Drawing.Point(12, 15);
            this.lblFile.Name = "lblFile";
            this.lblFile.Size = new System.Drawing.Size(80, 20);
            this.lblFile.Text = "Tệp kết xuất";
            this.txtFileName.Location = new System.Drawing.Point(95, 12);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.Size = new System.Drawing.Size(330, 20);
            this.btnBrow.Location = new System.Drawing.Point(430, 10);
            this.btnBrow.Name = "btnBrow";
            this.btnBrow.Size = new System.Drawing.Size(30, 24);
            this.btnBrow.Text = "...";
            this.btnBrow.Click += new System.EventHandler(this.btnBrow_Click);
            this.btnKetXuat.Location = new System.Drawing.Point(150, 48);
            this.btnKetXuat.Name = "btnKetXuat";
            this.btnKetXuat.Size = new System.Drawing.Size(80, 25);
            this.btnKetXuat.Text = "Kết xuất";
            this.btnKetXuat.Click += new System.EventHandler(this.btnKetXuat_Click);
            this.btnDong.Location = new System.Drawing.Point(240, 48);
            this.btnDong.Name = "btnDong";
            this.btnDong.Size = new System.Drawing.Size(80, 25);
            this.btnDong.Text = "Đóng";
            this.btnDong.Click += new System.EventHandler(this.btnDong_Click);
            this.ClientSize = new System.Drawing.Size(472, 85);
            this.Controls.Add(this.lblFile);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.btnBrow);
            this.Controls.Add(this.btnKetXuat);
            this.Controls.Add(this.btnDong);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "frmWinSelectExport";
            this.Text = "Kết xuất tờ khai";
            this.FormClosed += new FormClosedEventHandler(this.frmWinSelectExport_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

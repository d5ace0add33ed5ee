namespace dalbeLix
{
    partial class frm_Main
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frm_Main));
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.menuHeThong = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.menuMultiSign = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuConfig = new System.Windows.Forms.ToolStripMenuItem();
            this.menuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuChucNang = new System.Windows.Forms.ToolStripMenuItem();
            this.menuOfficeToPdf = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.menuPropertiesFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHistory = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSupport = new System.Windows.Forms.ToolStripMenuItem();
            this.btnUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnSupport = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.paneMain = new System.Windows.Forms.Panel();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuHeThong,
            this.menuChucNang,
            this.menuSupport});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(1184, 28);
            this.menuStrip.TabIndex = 4;
            this.menuStrip.Text = "menuStrip1";
            // 
            // menuHeThong
            // 
            this.menuHeThong.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFileOpen,
            this.menuMultiSign,
            this.menuSaveAs,
            this.toolStripSeparator1,
            this.menuConfig,
            this.menuExit});
            this.menuHeThong.Name = "menuHeThong";
            this.menuHeThong.Size = new System.Drawing.Size(85, 24);
            this.menuHeThong.Text = "Hệ thống";
            // 
            // menuFileOpen
            // 
            this.menuFileOpen.Image = global::dalbeLix.Properties.Resources.open_filex24;
            this.menuFileOpen.Name = "menuFileOpen";
            this.menuFileOpen.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.menuFileOpen.Size = new System.Drawing.Size(207, 26);
            this.menuFileOpen.Text = "Mở tệp";
            this.menuFileOpen.Click += new System.EventHandler(this.menuFileOpen_Click);
            // 
            // menuMultiSign
            // 
            this.menuMultiSign.Image = global::dalbeLix.Properties.Resources.markerx16;
            this.menuMultiSign.Name = "menuMultiSign";
            this.menuMultiSign.Size = new System.Drawing.Size(207, 26);
            this.menuMultiSign.Text = "Ký nhiều tệp";
            this.menuMultiSign.Click += new System.EventHandler(this.menuMultiSign_Click);
            // 
            // menuSaveAs
            // 
            this.menuSaveAs.Image = global::dalbeLix.Properties.Resources.floppyx16;
            this.menuSaveAs.Name = "menuSaveAs";
            this.menuSaveAs.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.menuSaveAs.Size = new System.Drawing.Size(207, 26);
            this.menuSaveAs.Text = "Lưu thành";
            this.menuSaveAs.Click += new System.EventHandler(this.menuSaveAs_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(204, 6);
            // 
            // menuConfig
            // 
            this.menuConfig.Image = global::dalbeLix.Properties.Resources.gearx16;
            this.menuConfig.Name = "menuConfig";
            this.menuConfig.Size = new System.Drawing.Size(207, 26);
            this.menuConfig.Text = "Cấu hình";
            this.menuConfig.Click += new System.EventHandler(this.menuConfig_Click);
            // 
            // menuExit
            // 
            this.menuExit.Image = global::dalbeLix.Properties.Resources.cancelx16;
            this.menuExit.Name = "menuExit";
            this.menuExit.Size = new System.Drawing.Size(207, 26);
            this.menuExit.Text = "Thoát";
            this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
            // 
            // menuChucNang
            // 
            this.menuChucNang.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuOfficeToPdf,
            this.toolStripSeparator5,
            this.menuPropertiesFile,
            this.menuHistory});
            this.menuChucNang.Name = "menuChucNang";
            this.menuChucNang.Size = new System.Drawing.Size(93, 24);
            this.menuChucNang.Text = "Chức năng";
            // 
            // menuOfficeToPdf
            // 
            this.menuOfficeToPdf.Image = global::dalbeLix.Properties.Resources.officex16;
            this.menuOfficeToPdf.Name = "menuOfficeToPdf";
            this.menuOfficeToPdf.Size = new System.Drawing.Size(187, 26);
            this.menuOfficeToPdf.Text = "Office → PDF";
            this.menuOfficeToPdf.Click += new System.EventHandler(this.menuOfficeToPdf_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(184, 6);
            // 
            // menuPropertiesFile
            // 
            this.menuPropertiesFile.Image = global::dalbeLix.Properties.Resources.contractx161;
            this.menuPropertiesFile.Name = "menuPropertiesFile";
            this.menuPropertiesFile.Size = new System.Drawing.Size(187, 26);
            this.menuPropertiesFile.Text = "Thuộc tính tệp";
            this.menuPropertiesFile.Click += new System.EventHandler(this.menuPropertiesFile_Click);
            // 
            // menuHistory
            // 
            this.menuHistory.Image = global::dalbeLix.Properties.Resources.circular_clockx16;
            this.menuHistory.Name = "menuHistory";
            this.menuHistory.Size = new System.Drawing.Size(187, 26);
            this.menuHistory.Text = "Nhật ký hệ thống";
            this.menuHistory.Click += new System.EventHandler(this.menuHistory_Click);
            // 
            // menuSupport
            // 
            this.menuSupport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnUpdate,
            this.toolStripSeparator2,
            this.btnSupport,
            this.menuAbout});
            this.menuSupport.Name = "menuSupport";
            this.menuSupport.Size = new System.Drawing.Size(78, 24);
            this.menuSupport.Text = "Trợ giúp";
            // 
            // btnUpdate
            // 
            this.btnUpdate.Image = global::dalbeLix.Properties.Resources.cloud_computingx16;
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(226, 26);
            this.btnUpdate.Text = "Cập nhật phần mềm";
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(223, 6);
            // 
            // btnSupport
            // 
            this.btnSupport.Image = global::dalbeLix.Properties.Resources.booksx16;
            this.btnSupport.Name = "btnSupport";
            this.btnSupport.Size = new System.Drawing.Size(226, 26);
            this.btnSupport.Text = "Hướng dẫn";
            this.btnSupport.Click += new System.EventHandler(this.btnSupport_Click);
            // 
            // menuAbout
            // 
            this.menuAbout.Image = global::dalbeLix.Properties.Resources.infox16;
            this.menuAbout.Name = "menuAbout";
            this.menuAbout.Size = new System.Drawing.Size(226, 26);
            this.menuAbout.Text = "Thông tin";
            this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
            // 
            // paneMain
            // 
            this.paneMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.paneMain.BackColor = System.Drawing.Color.White;
            this.paneMain.Location = new System.Drawing.Point(0, 33);
            this.paneMain.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.paneMain.Name = "paneMain";
            this.paneMain.Size = new System.Drawing.Size(1184, 758);
            this.paneMain.TabIndex = 5;
            // 
            // frm_Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1184, 793);
            this.Controls.Add(this.menuStrip);
            this.Controls.Add(this.paneMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "frm_Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Phần mềm Ký số điện tử v1.0";
            this.Load += new System.EventHandler(this.frm_Main_Load);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem menuHeThong;
        private System.Windows.Forms.ToolStripMenuItem menuFileOpen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuExit;
        private System.Windows.Forms.ToolStripMenuItem menuChucNang;
        private System.Windows.Forms.ToolStripMenuItem menuSupport;
        private System.Windows.Forms.ToolStripMenuItem btnUpdate;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem btnSupport;
        private System.Windows.Forms.ToolStripMenuItem menuAbout;
        private System.Windows.Forms.Panel paneMain;
        private System.Windows.Forms.ToolStripMenuItem menuSaveAs;
        private System.Windows.Forms.ToolStripMenuItem menuConfig;
        private System.Windows.Forms.ToolStripMenuItem menuMultiSign;
        private System.Windows.Forms.ToolStripMenuItem menuOfficeToPdf;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem menuPropertiesFile;
        private System.Windows.Forms.ToolStripMenuItem menuHistory;
    }
}

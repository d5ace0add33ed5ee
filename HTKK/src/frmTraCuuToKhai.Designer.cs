namespace HTKK
{
    partial class frmTraCuuToKhai
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle rowsCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle sttCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle kyTinhThueCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle thueKhauTruCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle thuePhaiNopCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTraCuuToKhai));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.DropSacThue = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.DropLoaiToKhai = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panelLoadControls = new System.Windows.Forms.Panel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.chkAll = new System.Windows.Forms.CheckBox();
            this.grv_listTable = new System.Windows.Forms.DataGridView();
            this.Column8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.VersionAPP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.VersionXML = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LoaiTK = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lanBS = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataFile = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnDelete = new System.Windows.Forms.Button();
            this.cmdExit = new System.Windows.Forms.Button();
            this.btnOpen = new System.Windows.Forms.Button();
            this.btnTraCuu = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grv_listTable)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.DropSacThue);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.DropLoaiToKhai);
            this.groupBox1.Location = new System.Drawing.Point(9, 27);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(477, 74);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Chọn loại tờ khai";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(24, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Loại tờ khai:";
            // 
            // DropSacThue
            // 
            this.DropSacThue.FormattingEnabled = true;
            this.DropSacThue.Location = new System.Drawing.Point(88, 17);
            this.DropSacThue.Name = "DropSacThue";
            this.DropSacThue.Size = new System.Drawing.Size(369, 21);
            this.DropSacThue.TabIndex = 1;
            this.DropSacThue.SelectedIndexChanged += new System.EventHandler(this.DropSacThue_SelectedIndexChanged);
            this.DropSacThue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.DropSacThue_KeyPress);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 49);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Tên tờ khai:";
            // 
            // DropLoaiToKhai
            // 
            this.DropLoaiToKhai.FormattingEnabled = true;
            this.DropLoaiToKhai.Location = new System.Drawing.Point(88, 45);
            this.DropLoaiToKhai.Name = "DropLoaiToKhai";
            this.DropLoaiToKhai.Size = new System.Drawing.Size(369, 21);
            this.DropLoaiToKhai.TabIndex = 2;
            this.DropLoaiToKhai.SelectedIndexChanged += new System.EventHandler(this.DropLoaiToKhai_SelectedIndexChanged);
            this.DropLoaiToKhai.Enter += new System.EventHandler(this.DropLoaiToKhai_Enter);
            this.DropLoaiToKhai.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.DropLoaiToKhai_KeyPress);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.panelLoadControls);
            this.groupBox2.Location = new System.Drawing.Point(495, 26);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(522, 75);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Chọn kỳ tính thuế";
            // 
            // panelLoadControls
            // 
            this.panelLoadControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelLoadControls.Location = new System.Drawing.Point(3, 16);
            this.panelLoadControls.Name = "panelLoadControls";
            this.panelLoadControls.Size = new System.Drawing.Size(516, 56);
            this.panelLoadControls.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.chkAll);
            this.groupBox3.Controls.Add(this.grv_listTable);
            this.groupBox3.Location = new System.Drawing.Point(10, 105);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(1007, 349);
            this.groupBox3.TabIndex = 10;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Kết quả";
            // 
            // chkAll
            // 
            this.chkAll.AutoSize = true;
            this.chkAll.Location = new System.Drawing.Point(68, 22);
            this.chkAll.Name = "chkAll";
            this.chkAll.Size = new System.Drawing.Size(15, 14);
            this.chkAll.TabIndex = 21;
            this.chkAll.UseVisualStyleBackColor = true;
            this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
            this.chkAll.Click += new System.EventHandler(this.chkAll_Click);
            // 
            // grv_listTable
            // 
            this.grv_listTable.AllowUserToAddRows = false;
            this.grv_listTable.AllowUserToDeleteRows = false;
            this.grv_listTable.AllowUserToResizeColumns = false;
            this.grv_listTable.AllowUserToResizeRows = false;
            this.grv_listTable.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.grv_listTable.BackgroundColor = System.Drawing.Color.White;
            this.grv_listTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grv_listTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column8,
            this.Column5,
            this.Column7,
            this.Column6,
            this.VersionAPP,
            this.VersionXML,
            this.Column2,
            this.LoaiTK,
            this.Column1,
            this.lanBS,
            this.Column3,
            this.Column4,
            this.DataFile});
            this.grv_listTable.Location = new System.Drawing.Point(8, 18);
            this.grv_listTable.Name = "grv_listTable";
            this.grv_listTable.RowHeadersVisible = false;
            rowsCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grv_listTable.RowsDefaultCellStyle = rowsCellStyle;
            this.grv_listTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grv_listTable.Size = new System.Drawing.Size(993, 325);
            this.grv_listTable.TabIndex = 20;
            this.grv_listTable.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grv_listTable_CellClick);
            this.grv_listTable.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grv_listTable_CellContentClick);
            // 
            // Column8
            // 
            this.Column8.DataPropertyName = "STT";
            sttCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Column8.DefaultCellStyle = sttCellStyle;
            this.Column8.HeaderText = "STT";
            this.Column8.Name = "Column8";
            this.Column8.Width = 40;
            // 
            // Column5
            // 
            this.Column5.DataPropertyName = "CheckValue";
            this.Column5.HeaderText = "";
            this.Column5.Name = "Column5";
            this.Column5.Width = 50;
            // 
            // Column7
            // 
            this.Column7.DataPropertyName = "ID";
            this.Column7.HeaderText = "ID";
            this.Column7.Name = "Column7";
            this.Column7.Visible = false;
            // 
            // Column6
            // 
            this.Column6.DataPropertyName = "FileName";
            this.Column6.HeaderText = "FileName";
            this.Column6.Name = "Column6";
            this.Column6.Visible = false;
            // 
            // VersionAPP
            // 
            this.VersionAPP.DataPropertyName = "VersionAPP";
            this.VersionAPP.HeaderText = "Phiên bản ứng dụng";
            this.VersionAPP.Name = "VersionAPP";
            this.VersionAPP.Visible = false;
            // 
            // VersionXML
            // 
            this.VersionXML.DataPropertyName = "VersionXML";
            this.VersionXML.HeaderText = "Phiên bản XML";
            this.VersionXML.Name = "VersionXML";
            this.VersionXML.Visible = false;
            // 
            // Column2
            // 
            this.Column2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column2.DataPropertyName = "Caption";
            this.Column2.HeaderText = "Tên tờ khai";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // LoaiTK
            // 
            this.LoaiTK.DataPropertyName = "LoaiTK";
            this.LoaiTK.HeaderText = "Loại tờ khai";
            this.LoaiTK.Name = "LoaiTK";
            this.LoaiTK.Visible = false;
            // 
            // Column1
            // 
            this.Column1.DataPropertyName = "KyTinhThueShow";
            kyTinhThueCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Column1.DefaultCellStyle = kyTinhThueCellStyle;
            this.Column1.HeaderText = "Kỳ tính thuế";
            this.Column1.Name = "Column1";
            this.Column1.Width = 150;
            // 
            // lanBS
            // 
            this.lanBS.DataPropertyName = "Lan";
            this.lanBS.HeaderText = "Lần bổ sung";
            this.lanBS.Name = "lanBS";
            this.lanBS.Width = 95;
            // 
            // Column3
            // 
            this.Column3.DataPropertyName = "ThueKhauTru";
            thueKhauTruCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.Column3.DefaultCellStyle = thueKhauTruCellStyle;
            this.Column3.HeaderText = "Thuế khấu trừ";
            this.Column3.Name = "Column3";
            this.Column3.Width = 120;
            // 
            // Column4
            // 
            this.Column4.DataPropertyName = "ThuePhaiNop";
            thuePhaiNopCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.Column4.DefaultCellStyle = thuePhaiNopCellStyle;
            this.Column4.HeaderText = "Thuế phải nộp";
            this.Column4.Name = "Column4";
            this.Column4.Width = 120;
            // 
            // DataFile
            // 
            this.DataFile.DataPropertyName = "DataFile";
            this.DataFile.HeaderText = "DataFile";
            this.DataFile.Name = "DataFile";
            this.DataFile.Visible = false;
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDelete.Location = new System.Drawing.Point(827, 461);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(91, 30);
            this.btnDelete.TabIndex = 8;
            this.btnDelete.Text = "&Xóa";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // cmdExit
            // 
            this.cmdExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdExit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdExit.Location = new System.Drawing.Point(923, 461);
            this.cmdExit.Name = "cmdExit";
            this.cmdExit.Size = new System.Drawing.Size(91, 30);
            this.cmdExit.TabIndex = 9;
            this.cmdExit.Text = "&Thoát";
            this.cmdExit.UseVisualStyleBackColor = true;
            this.cmdExit.Click += new System.EventHandler(this.cmdExit_Click);
            // 
            // btnOpen
            // 
            this.btnOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpen.Location = new System.Drawing.Point(731, 461);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(91, 30);
            this.btnOpen.TabIndex = 7;
            this.btnOpen.Text = "&Mở";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnTraCuu
            // 
            this.btnTraCuu.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTraCuu.Location = new System.Drawing.Point(634, 461);
            this.btnTraCuu.Name = "btnTraCuu";
            this.btnTraCuu.Size = new System.Drawing.Size(91, 30);
            this.btnTraCuu.TabIndex = 6;
            this.btnTraCuu.Text = "Tra &cứu";
            this.btnTraCuu.UseVisualStyleBackColor = true;
            this.btnTraCuu.Click += new System.EventHandler(this.btnTraCuu_Click);
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel1.Controls.Add(this.label3);
            this.panel1.Location = new System.Drawing.Point(2, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1015, 21);
            this.panel1.TabIndex = 25;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(13, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(168, 16);
            this.label3.TabIndex = 0;
            this.label3.Text = "Tra cứu thông tin tờ khai";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Location = new System.Drawing.Point(14, 460);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(469, 44);
            this.panel2.TabIndex = 26;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(5, 24);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(275, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = "(*) Xóa: Ứng dụng hỗ trợ xóa các tờ khai được tích chọn";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(5, 6);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(261, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "(*) Mở:  Ứng dụng hỗ trợ mở một tờ khai được bôi màu";
            // 
            // frmTraCuuToKhai
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1025, 510);
            this.ControlBox = false;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.cmdExit);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.btnTraCuu);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmTraCuuToKhai";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "`";
            this.Load += new System.EventHandler(this.frmTraCuuToKhai_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grv_listTable)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox DropLoaiToKhai;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button cmdExit;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Button btnTraCuu;
        private System.Windows.Forms.DataGridView grv_listTable;
        private System.Windows.Forms.Panel panelLoadControls;
        private System.Windows.Forms.CheckBox chkAll;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox DropSacThue;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column8;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column7;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column6;
        private System.Windows.Forms.DataGridViewTextBoxColumn VersionAPP;
        private System.Windows.Forms.DataGridViewTextBoxColumn VersionXML;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn LoaiTK;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn lanBS;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn DataFile;
    }
}

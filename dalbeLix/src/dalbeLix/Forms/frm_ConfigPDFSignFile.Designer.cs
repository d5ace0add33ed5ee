namespace dalbeLix.Forms
{
    partial class frm_ConfigPDFSignFile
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frm_ConfigPDFSignFile));
            this.panel3 = new System.Windows.Forms.Panel();
            this.picloadSign = new System.Windows.Forms.PictureBox();
            this.groupBoxWindowsCertificateStore = new System.Windows.Forms.GroupBox();
            this.picLoading = new System.Windows.Forms.PictureBox();
            this.picRefresh = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.linkViewCert = new System.Windows.Forms.LinkLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblInfoSignature = new System.Windows.Forms.Label();
            this.labelStatusCertificates = new System.Windows.Forms.Label();
            this.comboBoxCertificates = new System.Windows.Forms.ComboBox();
            this.btnAproove = new System.Windows.Forms.Button();
            this.groupHTCKy = new System.Windows.Forms.GroupBox();
            this.linkMauChuKy = new System.Windows.Forms.LinkLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblThongTin = new System.Windows.Forms.Label();
            this.picLogoTemplate = new System.Windows.Forms.PictureBox();
            this.cbxTemplate = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this.rdioHTGChu = new System.Windows.Forms.RadioButton();
            this.rdioHTCKy = new System.Windows.Forms.RadioButton();
            this.btnExit = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.btnSavePath = new System.Windows.Forms.Button();
            this.txtPathSave = new System.Windows.Forms.TextBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.groupHTGChu = new System.Windows.Forms.GroupBox();
            this.checkFontIlique = new System.Windows.Forms.CheckBox();
            this.checkFontBold = new System.Windows.Forms.CheckBox();
            this.checkSizeFontNote = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtGhiChu = new System.Windows.Forms.RichTextBox();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picloadSign)).BeginInit();
            this.groupBoxWindowsCertificateStore.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLoading)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRefresh)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupHTCKy.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLogoTemplate)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupHTGChu.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel3
            // 
            this.panel3.AutoScroll = true;
            this.panel3.Controls.Add(this.picloadSign);
            this.panel3.Controls.Add(this.groupBoxWindowsCertificateStore);
            this.panel3.Controls.Add(this.btnAproove);
            this.panel3.Controls.Add(this.groupHTCKy);
            this.panel3.Controls.Add(this.groupBox4);
            this.panel3.Controls.Add(this.btnExit);
            this.panel3.Controls.Add(this.groupBox3);
            this.panel3.Controls.Add(this.lblInfo);
            this.panel3.Controls.Add(this.groupHTGChu);
            this.panel3.Location = new System.Drawing.Point(27, 74);
            this.panel3.Margin = new System.Windows.Forms.Padding(4);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(785, 849);
            this.panel3.TabIndex = 1;
            // 
            // picloadSign
            // 
            this.picloadSign.BackColor = System.Drawing.Color.White;
            this.picloadSign.Image = ((System.Drawing.Image)(resources.GetObject("picloadSign.Image")));
            this.picloadSign.Location = new System.Drawing.Point(24, 795);
            this.picloadSign.Margin = new System.Windows.Forms.Padding(4);
            this.picloadSign.Name = "picloadSign";
            this.picloadSign.Size = new System.Drawing.Size(52, 41);
            this.picloadSign.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picloadSign.TabIndex = 35;
            this.picloadSign.TabStop = false;
            // 
            // groupBoxWindowsCertificateStore
            // 
            this.groupBoxWindowsCertificateStore.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupBoxWindowsCertificateStore.Controls.Add(this.picLoading);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.picRefresh);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.label6);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.label2);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.linkViewCert);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.groupBox1);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.comboBoxCertificates);
            this.groupBoxWindowsCertificateStore.Location = new System.Drawing.Point(27, 12);
            this.groupBoxWindowsCertificateStore.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxWindowsCertificateStore.Name = "groupBoxWindowsCertificateStore";
            this.groupBoxWindowsCertificateStore.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxWindowsCertificateStore.Size = new System.Drawing.Size(728, 261);
            this.groupBoxWindowsCertificateStore.TabIndex = 26;
            this.groupBoxWindowsCertificateStore.TabStop = false;
            this.groupBoxWindowsCertificateStore.Text = "Thông tin người ký";
            // 
            // picLoading
            // 
            this.picLoading.BackColor = System.Drawing.Color.White;
            this.picLoading.Image = ((System.Drawing.Image)(resources.GetObject("picLoading.Image")));
            this.picLoading.Location = new System.Drawing.Point(672, 20);
            this.picLoading.Margin = new System.Windows.Forms.Padding(4);
            this.picLoading.Name = "picLoading";
            this.picLoading.Size = new System.Drawing.Size(49, 34);
            this.picLoading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picLoading.TabIndex = 8;
            this.picLoading.TabStop = false;
            // 
            // picRefresh
            // 
            this.picRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picRefresh.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picRefresh.Image = global::dalbeLix.Properties.Resources.refreshx32;
            this.picRefresh.Location = new System.Drawing.Point(509, 21);
            this.picRefresh.Margin = new System.Windows.Forms.Padding(4);
            this.picRefresh.Name = "picRefresh";
            this.picRefresh.Size = new System.Drawing.Size(45, 27);
            this.picRefresh.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picRefresh.TabIndex = 7;
            this.picRefresh.TabStop = false;
            this.picRefresh.Click += new System.EventHandler(this.picRefresh_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.Color.Red;
            this.label6.Location = new System.Drawing.Point(131, 0);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(13, 16);
            this.label6.TabIndex = 3;
            this.label6.Text = "*";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(17, 30);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(118, 16);
            this.label2.TabIndex = 6;
            this.label2.Text = "Chọn chứng thư số:";
            // 
            // linkViewCert
            // 
            this.linkViewCert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkViewCert.AutoSize = true;
            this.linkViewCert.Location = new System.Drawing.Point(563, 26);
            this.linkViewCert.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.linkViewCert.Name = "linkViewCert";
            this.linkViewCert.Size = new System.Drawing.Size(93, 16);
            this.linkViewCert.TabIndex = 5;
            this.linkViewCert.TabStop = true;
            this.linkViewCert.Text = "Xem chứng thư";
            this.linkViewCert.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkViewCert_LinkClicked);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.lblInfoSignature);
            this.groupBox1.Controls.Add(this.labelStatusCertificates);
            this.groupBox1.Location = new System.Drawing.Point(29, 69);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(671, 169);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Thông tin chứng thư số";
            // 
            // lblInfoSignature
            // 
            this.lblInfoSignature.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInfoSignature.AutoSize = true;
            this.lblInfoSignature.Location = new System.Drawing.Point(8, 31);
            this.lblInfoSignature.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfoSignature.Name = "lblInfoSignature";
            this.lblInfoSignature.Size = new System.Drawing.Size(121, 16);
            this.lblInfoSignature.TabIndex = 4;
            this.lblInfoSignature.Text = "Thông tin chứng thư";
            // 
            // labelStatusCertificates
            // 
            this.labelStatusCertificates.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelStatusCertificates.ForeColor = System.Drawing.Color.Green;
            this.labelStatusCertificates.Location = new System.Drawing.Point(9, 123);
            this.labelStatusCertificates.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelStatusCertificates.Name = "labelStatusCertificates";
            this.labelStatusCertificates.Size = new System.Drawing.Size(653, 42);
            this.labelStatusCertificates.TabIndex = 3;
            this.labelStatusCertificates.Text = "certificates";
            // 
            // comboBoxCertificates
            // 
            this.comboBoxCertificates.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxCertificates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCertificates.FormattingEnabled = true;
            this.comboBoxCertificates.Location = new System.Drawing.Point(161, 22);
            this.comboBoxCertificates.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxCertificates.Name = "comboBoxCertificates";
            this.comboBoxCertificates.Size = new System.Drawing.Size(339, 24);
            this.comboBoxCertificates.TabIndex = 1;
            this.comboBoxCertificates.SelectedIndexChanged += new System.EventHandler(this.comboBoxCertificates_SelectedIndexChanged);
            // 
            // btnAproove
            // 
            this.btnAproove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAproove.FlatAppearance.BorderColor = System.Drawing.Color.LimeGreen;
            this.btnAproove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAproove.Image = global::dalbeLix.Properties.Resources.checkx16;
            this.btnAproove.Location = new System.Drawing.Point(473, 799);
            this.btnAproove.Margin = new System.Windows.Forms.Padding(4);
            this.btnAproove.Name = "btnAproove";
            this.btnAproove.Size = new System.Drawing.Size(137, 31);
            this.btnAproove.TabIndex = 32;
            this.btnAproove.Text = "  Ký số";
            this.btnAproove.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnAproove.UseVisualStyleBackColor = true;
            this.btnAproove.Click += new System.EventHandler(this.btnAproove_Click);
            // 
            // groupHTCKy
            // 
            this.groupHTCKy.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupHTCKy.Controls.Add(this.linkMauChuKy);
            this.groupHTCKy.Controls.Add(this.panel2);
            this.groupHTCKy.Controls.Add(this.cbxTemplate);
            this.groupHTCKy.Controls.Add(this.label1);
            this.groupHTCKy.Location = new System.Drawing.Point(27, 329);
            this.groupHTCKy.Margin = new System.Windows.Forms.Padding(4);
            this.groupHTCKy.Name = "groupHTCKy";
            this.groupHTCKy.Padding = new System.Windows.Forms.Padding(4);
            this.groupHTCKy.Size = new System.Drawing.Size(732, 242);
            this.groupHTCKy.TabIndex = 28;
            this.groupHTCKy.TabStop = false;
            this.groupHTCKy.Text = "Hiển thị chữ ký";
            // 
            // linkMauChuKy
            // 
            this.linkMauChuKy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkMauChuKy.AutoSize = true;
            this.linkMauChuKy.Location = new System.Drawing.Point(568, 41);
            this.linkMauChuKy.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.linkMauChuKy.Name = "linkMauChuKy";
            this.linkMauChuKy.Size = new System.Drawing.Size(122, 16);
            this.linkMauChuKy.TabIndex = 6;
            this.linkMauChuKy.TabStop = true;
            this.linkMauChuKy.Text = "Quản lý mẫu chữ ký";
            this.linkMauChuKy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkMauChuKy_LinkClicked);
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.lblThongTin);
            this.panel2.Controls.Add(this.picLogoTemplate);
            this.panel2.Location = new System.Drawing.Point(29, 73);
            this.panel2.Margin = new System.Windows.Forms.Padding(4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(673, 150);
            this.panel2.TabIndex = 5;
            // 
            // lblThongTin
            // 
            this.lblThongTin.AutoSize = true;
            this.lblThongTin.Location = new System.Drawing.Point(245, 17);
            this.lblThongTin.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblThongTin.MaximumSize = new System.Drawing.Size(293, 0);
            this.lblThongTin.Name = "lblThongTin";
            this.lblThongTin.Size = new System.Drawing.Size(60, 16);
            this.lblThongTin.TabIndex = 1;
            this.lblThongTin.Text = "Người ký";
            // 
            // picLogoTemplate
            // 
            this.picLogoTemplate.Image = global::dalbeLix.Properties.Resources.logo;
            this.picLogoTemplate.Location = new System.Drawing.Point(4, 4);
            this.picLogoTemplate.Margin = new System.Windows.Forms.Padding(4);
            this.picLogoTemplate.Name = "picLogoTemplate";
            this.picLogoTemplate.Size = new System.Drawing.Size(216, 140);
            this.picLogoTemplate.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picLogoTemplate.TabIndex = 0;
            this.picLogoTemplate.TabStop = false;
            // 
            // cbxTemplate
            // 
            this.cbxTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxTemplate.FormattingEnabled = true;
            this.cbxTemplate.Location = new System.Drawing.Point(76, 31);
            this.cbxTemplate.Margin = new System.Windows.Forms.Padding(4);
            this.cbxTemplate.Name = "cbxTemplate";
            this.cbxTemplate.Size = new System.Drawing.Size(459, 24);
            this.cbxTemplate.TabIndex = 2;
            this.cbxTemplate.SelectedIndexChanged += new System.EventHandler(this.cbxTemplate_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(31, 34);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(33, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Mẫu";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label10);
            this.groupBox4.Controls.Add(this.rdioHTGChu);
            this.groupBox4.Controls.Add(this.rdioHTCKy);
            this.groupBox4.Location = new System.Drawing.Point(27, 281);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox4.Size = new System.Drawing.Size(732, 43);
            this.groupBox4.TabIndex = 27;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Hình thức hiển thị";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.ForeColor = System.Drawing.Color.Red;
            this.label10.Location = new System.Drawing.Point(127, -2);
            this.label10.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(13, 16);
            this.label10.TabIndex = 7;
            this.label10.Text = "*";
            // 
            // rdioHTGChu
            // 
            this.rdioHTGChu.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rdioHTGChu.AutoSize = true;
            this.rdioHTGChu.Location = new System.Drawing.Point(413, 15);
            this.rdioHTGChu.Margin = new System.Windows.Forms.Padding(4);
            this.rdioHTGChu.Name = "rdioHTGChu";
            this.rdioHTGChu.Size = new System.Drawing.Size(114, 20);
            this.rdioHTGChu.TabIndex = 1;
            this.rdioHTGChu.TabStop = true;
            this.rdioHTGChu.Text = "Hiển thị ghi chú";
            this.rdioHTGChu.UseVisualStyleBackColor = true;
            this.rdioHTGChu.CheckedChanged += new System.EventHandler(this.rdioHTGChu_CheckedChanged);
            // 
            // rdioHTCKy
            // 
            this.rdioHTCKy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rdioHTCKy.AutoSize = true;
            this.rdioHTCKy.Location = new System.Drawing.Point(197, 15);
            this.rdioHTCKy.Margin = new System.Windows.Forms.Padding(4);
            this.rdioHTCKy.Name = "rdioHTCKy";
            this.rdioHTCKy.Size = new System.Drawing.Size(110, 20);
            this.rdioHTCKy.TabIndex = 0;
            this.rdioHTCKy.TabStop = true;
            this.rdioHTCKy.Text = "Hiển thị chữ ký";
            this.rdioHTCKy.UseVisualStyleBackColor = true;
            this.rdioHTCKy.CheckedChanged += new System.EventHandler(this.rdioHTCKy_CheckedChanged);
            // 
            // btnExit
            // 
            this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExit.FlatAppearance.BorderColor = System.Drawing.Color.DarkRed;
            this.btnExit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExit.Image = global::dalbeLix.Properties.Resources.cancelx16;
            this.btnExit.Location = new System.Drawing.Point(619, 799);
            this.btnExit.Margin = new System.Windows.Forms.Padding(4);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(140, 31);
            this.btnExit.TabIndex = 33;
            this.btnExit.Text = "  Hủy bỏ";
            this.btnExit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.btnSavePath);
            this.groupBox3.Controls.Add(this.txtPathSave);
            this.groupBox3.Location = new System.Drawing.Point(27, 687);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox3.Size = new System.Drawing.Size(729, 101);
            this.groupBox3.TabIndex = 30;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Đường dẫn lưu file";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.Red;
            this.label5.Location = new System.Drawing.Point(129, 0);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(13, 16);
            this.label5.TabIndex = 2;
            this.label5.Text = "*";
            // 
            // btnSavePath
            // 
            this.btnSavePath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSavePath.Location = new System.Drawing.Point(617, 46);
            this.btnSavePath.Margin = new System.Windows.Forms.Padding(4);
            this.btnSavePath.Name = "btnSavePath";
            this.btnSavePath.Size = new System.Drawing.Size(83, 26);
            this.btnSavePath.TabIndex = 1;
            this.btnSavePath.Text = "Chọn";
            this.btnSavePath.UseVisualStyleBackColor = true;
            this.btnSavePath.Click += new System.EventHandler(this.btnSavePath_Click);
            // 
            // txtPathSave
            // 
            this.txtPathSave.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPathSave.Location = new System.Drawing.Point(32, 46);
            this.txtPathSave.Margin = new System.Windows.Forms.Padding(4);
            this.txtPathSave.Name = "txtPathSave";
            this.txtPathSave.Size = new System.Drawing.Size(576, 22);
            this.txtPathSave.TabIndex = 0;
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.ForeColor = System.Drawing.Color.Teal;
            this.lblInfo.Location = new System.Drawing.Point(87, 769);
            this.lblInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(0, 15);
            this.lblInfo.TabIndex = 34;
            // 
            // groupHTGChu
            // 
            this.groupHTGChu.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupHTGChu.Controls.Add(this.checkFontIlique);
            this.groupHTGChu.Controls.Add(this.checkFontBold);
            this.groupHTGChu.Controls.Add(this.checkSizeFontNote);
            this.groupHTGChu.Controls.Add(this.label4);
            this.groupHTGChu.Controls.Add(this.label3);
            this.groupHTGChu.Controls.Add(this.txtGhiChu);
            this.groupHTGChu.Location = new System.Drawing.Point(27, 577);
            this.groupHTGChu.Margin = new System.Windows.Forms.Padding(4);
            this.groupHTGChu.Name = "groupHTGChu";
            this.groupHTGChu.Padding = new System.Windows.Forms.Padding(4);
            this.groupHTGChu.Size = new System.Drawing.Size(732, 103);
            this.groupHTGChu.TabIndex = 29;
            this.groupHTGChu.TabStop = false;
            this.groupHTGChu.Text = "Hiển thị ghi chú";
            // 
            // checkFontIlique
            // 
            this.checkFontIlique.AutoSize = true;
            this.checkFontIlique.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkFontIlique.Location = new System.Drawing.Point(188, 23);
            this.checkFontIlique.Margin = new System.Windows.Forms.Padding(4);
            this.checkFontIlique.Name = "checkFontIlique";
            this.checkFontIlique.Size = new System.Drawing.Size(30, 17);
            this.checkFontIlique.TabIndex = 10;
            this.checkFontIlique.Text = "I";
            this.checkFontIlique.UseVisualStyleBackColor = true;
            this.checkFontIlique.CheckedChanged += new System.EventHandler(this.checkFontIlique_CheckedChanged);
            // 
            // checkFontBold
            // 
            this.checkFontBold.AutoSize = true;
            this.checkFontBold.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkFontBold.Location = new System.Drawing.Point(115, 25);
            this.checkFontBold.Margin = new System.Windows.Forms.Padding(4);
            this.checkFontBold.Name = "checkFontBold";
            this.checkFontBold.Size = new System.Drawing.Size(34, 17);
            this.checkFontBold.TabIndex = 9;
            this.checkFontBold.Text = "B";
            this.checkFontBold.UseVisualStyleBackColor = true;
            this.checkFontBold.CheckedChanged += new System.EventHandler(this.checkFontBold_CheckedChanged);
            // 
            // checkSizeFontNote
            // 
            this.checkSizeFontNote.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.checkSizeFontNote.FormattingEnabled = true;
            this.checkSizeFontNote.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22"});
            this.checkSizeFontNote.Location = new System.Drawing.Point(517, 20);
            this.checkSizeFontNote.Margin = new System.Windows.Forms.Padding(4);
            this.checkSizeFontNote.Name = "checkSizeFontNote";
            this.checkSizeFontNote.Size = new System.Drawing.Size(201, 24);
            this.checkSizeFontNote.TabIndex = 8;
            this.checkSizeFontNote.SelectedIndexChanged += new System.EventHandler(this.checkSizeFontNote_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(425, 23);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(70, 16);
            this.label4.TabIndex = 7;
            this.label4.Text = "Kích thước:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(32, 28);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(63, 16);
            this.label3.TabIndex = 5;
            this.label3.Text = "Kiểu chữ :";
            // 
            // txtGhiChu
            // 
            this.txtGhiChu.Location = new System.Drawing.Point(36, 53);
            this.txtGhiChu.Margin = new System.Windows.Forms.Padding(4);
            this.txtGhiChu.Name = "txtGhiChu";
            this.txtGhiChu.Size = new System.Drawing.Size(683, 37);
            this.txtGhiChu.TabIndex = 0;
            this.txtGhiChu.Text = "";
            // 
            // frm_ConfigPDFSignFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(839, 940);
            this.Controls.Add(this.panel3);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(816, 894);
            this.Name = "frm_ConfigPDFSignFile";
            this.Padding = new System.Windows.Forms.Padding(27, 74, 27, 25);
            this.Resizable = false;
            this.Text = "Thông tin ký số";
            this.Load += new System.EventHandler(this.frm_ConfigPDFSignFile_Load);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picloadSign)).EndInit();
            this.groupBoxWindowsCertificateStore.ResumeLayout(false);
            this.groupBoxWindowsCertificateStore.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLoading)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRefresh)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupHTCKy.ResumeLayout(false);
            this.groupHTCKy.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLogoTemplate)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupHTGChu.ResumeLayout(false);
            this.groupHTGChu.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.PictureBox picloadSign;
        private System.Windows.Forms.GroupBox groupBoxWindowsCertificateStore;
        private System.Windows.Forms.PictureBox picLoading;
        private System.Windows.Forms.PictureBox picRefresh;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.LinkLabel linkViewCert;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblInfoSignature;
        private System.Windows.Forms.Label labelStatusCertificates;
        private System.Windows.Forms.ComboBox comboBoxCertificates;
        private System.Windows.Forms.Button btnAproove;
        private System.Windows.Forms.GroupBox groupHTCKy;
        private System.Windows.Forms.LinkLabel linkMauChuKy;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblThongTin;
        private System.Windows.Forms.PictureBox picLogoTemplate;
        private System.Windows.Forms.ComboBox cbxTemplate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.RadioButton rdioHTGChu;
        private System.Windows.Forms.RadioButton rdioHTCKy;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnSavePath;
        private System.Windows.Forms.TextBox txtPathSave;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.GroupBox groupHTGChu;
        private System.Windows.Forms.CheckBox checkFontIlique;
        private System.Windows.Forms.CheckBox checkFontBold;
        private System.Windows.Forms.ComboBox checkSizeFontNote;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RichTextBox txtGhiChu;
    }
}

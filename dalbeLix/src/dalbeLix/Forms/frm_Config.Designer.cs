namespace dalbeLix.Forms
{
    partial class frm_Config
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frm_Config));
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnClose_Timestamp = new System.Windows.Forms.Button();
            this.btnSaveTimestamp = new System.Windows.Forms.Button();
            this.txtUrlTimestamp = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.checkUseTimestamp = new System.Windows.Forms.CheckBox();
            this.metroTab_TSAConfig = new MetroFramework.Controls.MetroTabPage();
            this.checkNhan = new System.Windows.Forms.CheckBox();
            this.checkThoiGianKy = new System.Windows.Forms.CheckBox();
            this.checkChucVu = new System.Windows.Forms.CheckBox();
            this.metroTab_UpdateConfig = new MetroFramework.Controls.MetroTabPage();
            this.lbl_DateUpdate = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lbl_VersionUpdate = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.checkAutoUpdate = new System.Windows.Forms.CheckBox();
            this.btnCloseUpdate = new System.Windows.Forms.Button();
            this.btnSaveUpdate = new System.Windows.Forms.Button();
            this.checkDonVi = new System.Windows.Forms.CheckBox();
            this.checkDefaultTemplate = new System.Windows.Forms.CheckBox();
            this.checkCoQuan = new System.Windows.Forms.CheckBox();
            this.checkEmail = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblThongTin = new System.Windows.Forms.Label();
            this.picLogoTemplate = new System.Windows.Forms.PictureBox();
            this.rdioText = new System.Windows.Forms.RadioButton();
            this.rdioImage = new System.Windows.Forms.RadioButton();
            this.rdioImageAndText = new System.Windows.Forms.RadioButton();
            this.checkCKToChuc = new System.Windows.Forms.CheckBox();
            this.txtNameTemplate = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBoxDisplaySignature = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnDeleteTemplate = new System.Windows.Forms.Button();
            this.btnCloseTemplate = new System.Windows.Forms.Button();
            this.btnSaveTemplate = new System.Windows.Forms.Button();
            this.cbxTemplate = new System.Windows.Forms.ComboBox();
            this.metroTab_TempalteConfig = new MetroFramework.Controls.MetroTabPage();
            this.mTabConfig = new MetroFramework.Controls.MetroTabControl();
            this.metroTab_TrustCenter = new MetroFramework.Controls.MetroTabPage();
            this.metroGrid_ListRootCA = new MetroFramework.Controls.MetroGrid();
            this.sTTDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.issuedToDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.issuedByDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.expirationDateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.actionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewLinkColumn();
            this.nObjRootCAListBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.groupBox2.SuspendLayout();
            this.metroTab_TSAConfig.SuspendLayout();
            this.metroTab_UpdateConfig.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLogoTemplate)).BeginInit();
            this.groupBoxDisplaySignature.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.metroTab_TempalteConfig.SuspendLayout();
            this.mTabConfig.SuspendLayout();
            this.metroTab_TrustCenter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.metroGrid_ListRootCA)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nObjRootCAListBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 31);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "Mẫu chữ ký :";
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.White;
            this.groupBox2.Controls.Add(this.btnClose_Timestamp);
            this.groupBox2.Controls.Add(this.btnSaveTimestamp);
            this.groupBox2.Controls.Add(this.txtUrlTimestamp);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.checkUseTimestamp);
            this.groupBox2.Location = new System.Drawing.Point(4, 22);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox2.Size = new System.Drawing.Size(831, 176);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Thông tin dấu thời gian";
            // 
            // btnClose_Timestamp
            // 
            this.btnClose_Timestamp.FlatAppearance.BorderColor = System.Drawing.Color.Goldenrod;
            this.btnClose_Timestamp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose_Timestamp.Image = global::dalbeLix.Properties.Resources.cancelx16;
            this.btnClose_Timestamp.Location = new System.Drawing.Point(673, 129);
            this.btnClose_Timestamp.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnClose_Timestamp.Name = "btnClose_Timestamp";
            this.btnClose_Timestamp.Size = new System.Drawing.Size(117, 32);
            this.btnClose_Timestamp.TabIndex = 8;
            this.btnClose_Timestamp.Text = "   Đóng";
            this.btnClose_Timestamp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnClose_Timestamp.UseVisualStyleBackColor = true;
            this.btnClose_Timestamp.Click += new System.EventHandler(this.btnClose_Timestamp_Click);
            // 
            // btnSaveTimestamp
            // 
            this.btnSaveTimestamp.FlatAppearance.BorderColor = System.Drawing.Color.LimeGreen;
            this.btnSaveTimestamp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveTimestamp.Image = global::dalbeLix.Properties.Resources.floppyx16;
            this.btnSaveTimestamp.Location = new System.Drawing.Point(541, 129);
            this.btnSaveTimestamp.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnSaveTimestamp.Name = "btnSaveTimestamp";
            this.btnSaveTimestamp.Size = new System.Drawing.Size(115, 32);
            this.btnSaveTimestamp.TabIndex = 7;
            this.btnSaveTimestamp.Text = "   Lưu";
            this.btnSaveTimestamp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveTimestamp.UseVisualStyleBackColor = true;
            this.btnSaveTimestamp.Click += new System.EventHandler(this.btnSaveTimestamp_Click);
            // 
            // txtUrlTimestamp
            // 
            this.txtUrlTimestamp.Location = new System.Drawing.Point(149, 79);
            this.txtUrlTimestamp.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtUrlTimestamp.Name = "txtUrlTimestamp";
            this.txtUrlTimestamp.Size = new System.Drawing.Size(505, 22);
            this.txtUrlTimestamp.TabIndex = 2;
            this.txtUrlTimestamp.TextChanged += new System.EventHandler(this.txtUrlTimestamp_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(84, 82);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(50, 16);
            this.label3.TabIndex = 1;
            this.label3.Text = "Địa chỉ:";
            // 
            // checkUseTimestamp
            // 
            this.checkUseTimestamp.AutoSize = true;
            this.checkUseTimestamp.Location = new System.Drawing.Point(51, 37);
            this.checkUseTimestamp.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkUseTimestamp.Name = "checkUseTimestamp";
            this.checkUseTimestamp.Size = new System.Drawing.Size(228, 20);
            this.checkUseTimestamp.TabIndex = 0;
            this.checkUseTimestamp.Text = "Sử dụng dịch vụ cấp dấu thời gian";
            this.checkUseTimestamp.UseVisualStyleBackColor = true;
            this.checkUseTimestamp.CheckedChanged += new System.EventHandler(this.checkUseTimestamp_CheckedChanged);
            // 
            // metroTab_TSAConfig
            // 
            this.metroTab_TSAConfig.Controls.Add(this.groupBox2);
            this.metroTab_TSAConfig.HorizontalScrollbarBarColor = true;
            this.metroTab_TSAConfig.HorizontalScrollbarHighlightOnWheel = false;
            this.metroTab_TSAConfig.HorizontalScrollbarSize = 12;
            this.metroTab_TSAConfig.Location = new System.Drawing.Point(4, 38);
            this.metroTab_TSAConfig.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.metroTab_TSAConfig.Name = "metroTab_TSAConfig";
            this.metroTab_TSAConfig.Size = new System.Drawing.Size(837, 488);
            this.metroTab_TSAConfig.TabIndex = 1;
            this.metroTab_TSAConfig.Text = "    Dấu thời gian   ";
            this.metroTab_TSAConfig.VerticalScrollbarBarColor = true;
            this.metroTab_TSAConfig.VerticalScrollbarHighlightOnWheel = false;
            this.metroTab_TSAConfig.VerticalScrollbarSize = 13;
            // 
            // checkNhan
            // 
            this.checkNhan.AutoSize = true;
            this.checkNhan.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.checkNhan.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.checkNhan.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.checkNhan.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkNhan.Location = new System.Drawing.Point(611, 53);
            this.checkNhan.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkNhan.Name = "checkNhan";
            this.checkNhan.Size = new System.Drawing.Size(57, 20);
            this.checkNhan.TabIndex = 10;
            this.checkNhan.Text = "Nhãn";
            this.checkNhan.UseVisualStyleBackColor = true;
            this.checkNhan.CheckedChanged += new System.EventHandler(this.checkNhan_CheckedChanged);
            // 
            // checkThoiGianKy
            // 
            this.checkThoiGianKy.AutoSize = true;
            this.checkThoiGianKy.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.checkThoiGianKy.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.checkThoiGianKy.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.checkThoiGianKy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkThoiGianKy.Location = new System.Drawing.Point(611, 223);
            this.checkThoiGianKy.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkThoiGianKy.Name = "checkThoiGianKy";
            this.checkThoiGianKy.Size = new System.Drawing.Size(98, 20);
            this.checkThoiGianKy.TabIndex = 9;
            this.checkThoiGianKy.Text = "Thời gian ký";
            this.checkThoiGianKy.UseVisualStyleBackColor = true;
            this.checkThoiGianKy.CheckedChanged += new System.EventHandler(this.checkThoiGianKy_CheckedChanged);
            // 
            // checkChucVu
            // 
            this.checkChucVu.AutoSize = true;
            this.checkChucVu.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.checkChucVu.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.checkChucVu.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.checkChucVu.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkChucVu.Location = new System.Drawing.Point(611, 190);
            this.checkChucVu.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkChucVu.Name = "checkChucVu";
            this.checkChucVu.Size = new System.Drawing.Size(72, 20);
            this.checkChucVu.TabIndex = 8;
            this.checkChucVu.Text = "Chức vụ";
            this.checkChucVu.UseVisualStyleBackColor = true;
            this.checkChucVu.CheckedChanged += new System.EventHandler(this.checkChucVu_CheckedChanged);
            // 
            // metroTab_UpdateConfig
            // 
            this.metroTab_UpdateConfig.Controls.Add(this.lbl_DateUpdate);
            this.metroTab_UpdateConfig.Controls.Add(this.label7);
            this.metroTab_UpdateConfig.Controls.Add(this.lbl_VersionUpdate);
            this.metroTab_UpdateConfig.Controls.Add(this.label4);
            this.metroTab_UpdateConfig.Controls.Add(this.checkAutoUpdate);
            this.metroTab_UpdateConfig.Controls.Add(this.btnCloseUpdate);
            this.metroTab_UpdateConfig.Controls.Add(this.btnSaveUpdate);
            this.metroTab_UpdateConfig.HorizontalScrollbarBarColor = true;
            this.metroTab_UpdateConfig.HorizontalScrollbarHighlightOnWheel = false;
            this.metroTab_UpdateConfig.HorizontalScrollbarSize = 12;
            this.metroTab_UpdateConfig.Location = new System.Drawing.Point(4, 38);
            this.metroTab_UpdateConfig.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.metroTab_UpdateConfig.Name = "metroTab_UpdateConfig";
            this.metroTab_UpdateConfig.Size = new System.Drawing.Size(837, 488);
            this.metroTab_UpdateConfig.TabIndex = 2;
            this.metroTab_UpdateConfig.Text = "   Cập nhật   ";
            this.metroTab_UpdateConfig.VerticalScrollbarBarColor = true;
            this.metroTab_UpdateConfig.VerticalScrollbarHighlightOnWheel = false;
            this.metroTab_UpdateConfig.VerticalScrollbarSize = 13;
            // 
            // lbl_DateUpdate
            // 
            this.lbl_DateUpdate.AutoSize = true;
            this.lbl_DateUpdate.BackColor = System.Drawing.Color.White;
            this.lbl_DateUpdate.Location = new System.Drawing.Point(161, 102);
            this.lbl_DateUpdate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbl_DateUpdate.Name = "lbl_DateUpdate";
            this.lbl_DateUpdate.Size = new System.Drawing.Size(30, 16);
            this.lbl_DateUpdate.TabIndex = 15;
            this.lbl_DateUpdate.Text = "N/A";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.White;
            this.label7.Location = new System.Drawing.Point(19, 102);
            this.label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(100, 16);
            this.label7.TabIndex = 14;
            this.label7.Text = "Ngày cập nhật :";
            // 
            // lbl_VersionUpdate
            // 
            this.lbl_VersionUpdate.AutoSize = true;
            this.lbl_VersionUpdate.BackColor = System.Drawing.Color.White;
            this.lbl_VersionUpdate.Location = new System.Drawing.Point(161, 73);
            this.lbl_VersionUpdate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbl_VersionUpdate.Name = "lbl_VersionUpdate";
            this.lbl_VersionUpdate.Size = new System.Drawing.Size(30, 16);
            this.lbl_VersionUpdate.TabIndex = 13;
            this.lbl_VersionUpdate.Text = "N/A";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(19, 73);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(121, 16);
            this.label4.TabIndex = 12;
            this.label4.Text = "Phiên bản hiện tại : ";
            // 
            // checkAutoUpdate
            // 
            this.checkAutoUpdate.AutoSize = true;
            this.checkAutoUpdate.BackColor = System.Drawing.Color.White;
            this.checkAutoUpdate.Location = new System.Drawing.Point(23, 34);
            this.checkAutoUpdate.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkAutoUpdate.Name = "checkAutoUpdate";
            this.checkAutoUpdate.Size = new System.Drawing.Size(249, 20);
            this.checkAutoUpdate.TabIndex = 11;
            this.checkAutoUpdate.Text = "Tự động cập nhật khi mở chương trình";
            this.checkAutoUpdate.UseVisualStyleBackColor = false;
            // 
            // btnCloseUpdate
            // 
            this.btnCloseUpdate.BackColor = System.Drawing.Color.White;
            this.btnCloseUpdate.FlatAppearance.BorderColor = System.Drawing.Color.Goldenrod;
            this.btnCloseUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCloseUpdate.Image = global::dalbeLix.Properties.Resources.cancelx16;
            this.btnCloseUpdate.Location = new System.Drawing.Point(713, 159);
            this.btnCloseUpdate.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnCloseUpdate.Name = "btnCloseUpdate";
            this.btnCloseUpdate.Size = new System.Drawing.Size(117, 32);
            this.btnCloseUpdate.TabIndex = 10;
            this.btnCloseUpdate.Text = "   Đóng";
            this.btnCloseUpdate.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCloseUpdate.UseVisualStyleBackColor = false;
            this.btnCloseUpdate.Click += new System.EventHandler(this.btnCloseUpdate_Click);
            // 
            // btnSaveUpdate
            // 
            this.btnSaveUpdate.BackColor = System.Drawing.Color.White;
            this.btnSaveUpdate.FlatAppearance.BorderColor = System.Drawing.Color.LimeGreen;
            this.btnSaveUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveUpdate.Image = global::dalbeLix.Properties.Resources.floppyx16;
            this.btnSaveUpdate.Location = new System.Drawing.Point(581, 159);
            this.btnSaveUpdate.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnSaveUpdate.Name = "btnSaveUpdate";
            this.btnSaveUpdate.Size = new System.Drawing.Size(115, 32);
            this.btnSaveUpdate.TabIndex = 9;
            this.btnSaveUpdate.Text = "   Lưu";
            this.btnSaveUpdate.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveUpdate.UseVisualStyleBackColor = false;
            this.btnSaveUpdate.Click += new System.EventHandler(this.btnSaveUpdate_Click);
            // 
            // checkDonVi
            // 
            this.checkDonVi.AutoSize = true;
            this.checkDonVi.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.checkDonVi.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.checkDonVi.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.checkDonVi.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkDonVi.Location = new System.Drawing.Point(611, 154);
            this.checkDonVi.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkDonVi.Name = "checkDonVi";
            this.checkDonVi.Size = new System.Drawing.Size(62, 20);
            this.checkDonVi.TabIndex = 7;
            this.checkDonVi.Text = "Đơn vị";
            this.checkDonVi.UseVisualStyleBackColor = true;
            this.checkDonVi.CheckedChanged += new System.EventHandler(this.checkDonVi_CheckedChanged);
            // 
            // checkDefaultTemplate
            // 
            this.checkDefaultTemplate.AutoSize = true;
            this.checkDefaultTemplate.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.checkDefaultTemplate.Location = new System.Drawing.Point(20, 236);
            this.checkDefaultTemplate.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkDefaultTemplate.Name = "checkDefaultTemplate";
            this.checkDefaultTemplate.Size = new System.Drawing.Size(153, 20);
            this.checkDefaultTemplate.TabIndex = 4;
            this.checkDefaultTemplate.Text = "Mẫu chữ ký mặc định";
            this.checkDefaultTemplate.UseVisualStyleBackColor = true;
            // 
            // checkCoQuan
            // 
            this.checkCoQuan.AutoSize = true;
            this.checkCoQuan.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.checkCoQuan.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.checkCoQuan.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.checkCoQuan.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkCoQuan.Location = new System.Drawing.Point(611, 119);
            this.checkCoQuan.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkCoQuan.Name = "checkCoQuan";
            this.checkCoQuan.Size = new System.Drawing.Size(75, 20);
            this.checkCoQuan.TabIndex = 6;
            this.checkCoQuan.Text = "Cơ quan";
            this.checkCoQuan.UseVisualStyleBackColor = true;
            this.checkCoQuan.CheckedChanged += new System.EventHandler(this.checkCoQuan_CheckedChanged);
            // 
            // checkEmail
            // 
            this.checkEmail.AutoSize = true;
            this.checkEmail.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.checkEmail.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.checkEmail.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.checkEmail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkEmail.Location = new System.Drawing.Point(611, 85);
            this.checkEmail.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkEmail.Name = "checkEmail";
            this.checkEmail.Size = new System.Drawing.Size(59, 20);
            this.checkEmail.TabIndex = 5;
            this.checkEmail.Text = "Email";
            this.checkEmail.UseVisualStyleBackColor = true;
            this.checkEmail.CheckedChanged += new System.EventHandler(this.checkEmail_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lblThongTin);
            this.panel1.Controls.Add(this.picLogoTemplate);
            this.panel1.Location = new System.Drawing.Point(23, 73);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(541, 150);
            this.panel1.TabIndex = 4;
            // 
            // lblThongTin
            // 
            this.lblThongTin.AutoSize = true;
            this.lblThongTin.Location = new System.Drawing.Point(245, 17);
            this.lblThongTin.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblThongTin.Name = "lblThongTin";
            this.lblThongTin.Size = new System.Drawing.Size(60, 16);
            this.lblThongTin.TabIndex = 1;
            this.lblThongTin.Text = "Người ký";
            // 
            // picLogoTemplate
            // 
            this.picLogoTemplate.Location = new System.Drawing.Point(4, 4);
            this.picLogoTemplate.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.picLogoTemplate.Name = "picLogoTemplate";
            this.picLogoTemplate.Size = new System.Drawing.Size(216, 140);
            this.picLogoTemplate.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picLogoTemplate.TabIndex = 0;
            this.picLogoTemplate.TabStop = false;
            this.picLogoTemplate.Click += new System.EventHandler(this.picLogoTemplate_Click);
            // 
            // rdioText
            // 
            this.rdioText.AutoSize = true;
            this.rdioText.Location = new System.Drawing.Point(383, 37);
            this.rdioText.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.rdioText.Name = "rdioText";
            this.rdioText.Size = new System.Drawing.Size(83, 20);
            this.rdioText.TabIndex = 3;
            this.rdioText.TabStop = true;
            this.rdioText.Text = "Thông tin";
            this.rdioText.UseVisualStyleBackColor = true;
            this.rdioText.CheckedChanged += new System.EventHandler(this.rdioText_CheckedChanged);
            // 
            // rdioImage
            // 
            this.rdioImage.AutoSize = true;
            this.rdioImage.Location = new System.Drawing.Point(244, 37);
            this.rdioImage.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.rdioImage.Name = "rdioImage";
            this.rdioImage.Size = new System.Drawing.Size(80, 20);
            this.rdioImage.TabIndex = 2;
            this.rdioImage.TabStop = true;
            this.rdioImage.Text = "Hình ảnh";
            this.rdioImage.UseVisualStyleBackColor = true;
            this.rdioImage.CheckedChanged += new System.EventHandler(this.rdioImage_CheckedChanged);
            // 
            // rdioImageAndText
            // 
            this.rdioImageAndText.AutoSize = true;
            this.rdioImageAndText.Location = new System.Drawing.Point(23, 37);
            this.rdioImageAndText.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.rdioImageAndText.Name = "rdioImageAndText";
            this.rdioImageAndText.Size = new System.Drawing.Size(150, 20);
            this.rdioImageAndText.TabIndex = 1;
            this.rdioImageAndText.TabStop = true;
            this.rdioImageAndText.Text = "Hình ảnh và thông tin";
            this.rdioImageAndText.UseVisualStyleBackColor = true;
            this.rdioImageAndText.CheckedChanged += new System.EventHandler(this.rdioImageAndText_CheckedChanged);
            // 
            // checkCKToChuc
            // 
            this.checkCKToChuc.AutoSize = true;
            this.checkCKToChuc.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.checkCKToChuc.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.checkCKToChuc.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.checkCKToChuc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkCKToChuc.Location = new System.Drawing.Point(611, 21);
            this.checkCKToChuc.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkCKToChuc.Name = "checkCKToChuc";
            this.checkCKToChuc.Size = new System.Drawing.Size(116, 20);
            this.checkCKToChuc.TabIndex = 0;
            this.checkCKToChuc.Text = "Chữ ký Tổ chức";
            this.checkCKToChuc.UseVisualStyleBackColor = true;
            this.checkCKToChuc.CheckedChanged += new System.EventHandler(this.checkCKToChuc_CheckedChanged);
            // 
            // txtNameTemplate
            // 
            this.txtNameTemplate.Location = new System.Drawing.Point(140, 75);
            this.txtNameTemplate.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtNameTemplate.Name = "txtNameTemplate";
            this.txtNameTemplate.Size = new System.Drawing.Size(453, 22);
            this.txtNameTemplate.TabIndex = 8;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 79);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(107, 16);
            this.label2.TabIndex = 7;
            this.label2.Text = "Tên mẫu chữ ký :";
            // 
            // groupBoxDisplaySignature
            // 
            this.groupBoxDisplaySignature.Controls.Add(this.checkNhan);
            this.groupBoxDisplaySignature.Controls.Add(this.checkThoiGianKy);
            this.groupBoxDisplaySignature.Controls.Add(this.checkChucVu);
            this.groupBoxDisplaySignature.Controls.Add(this.checkDonVi);
            this.groupBoxDisplaySignature.Controls.Add(this.checkDefaultTemplate);
            this.groupBoxDisplaySignature.Controls.Add(this.checkCoQuan);
            this.groupBoxDisplaySignature.Controls.Add(this.checkEmail);
            this.groupBoxDisplaySignature.Controls.Add(this.panel1);
            this.groupBoxDisplaySignature.Controls.Add(this.rdioText);
            this.groupBoxDisplaySignature.Controls.Add(this.rdioImage);
            this.groupBoxDisplaySignature.Controls.Add(this.rdioImageAndText);
            this.groupBoxDisplaySignature.Controls.Add(this.checkCKToChuc);
            this.groupBoxDisplaySignature.Location = new System.Drawing.Point(31, 119);
            this.groupBoxDisplaySignature.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBoxDisplaySignature.Name = "groupBoxDisplaySignature";
            this.groupBoxDisplaySignature.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBoxDisplaySignature.Size = new System.Drawing.Size(767, 272);
            this.groupBoxDisplaySignature.TabIndex = 3;
            this.groupBoxDisplaySignature.TabStop = false;
            this.groupBoxDisplaySignature.Text = "Hiển thị chữ ký";
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.White;
            this.groupBox1.Controls.Add(this.btnDeleteTemplate);
            this.groupBox1.Controls.Add(this.txtNameTemplate);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.btnCloseTemplate);
            this.groupBox1.Controls.Add(this.btnSaveTemplate);
            this.groupBox1.Controls.Add(this.groupBoxDisplaySignature);
            this.groupBox1.Controls.Add(this.cbxTemplate);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(4, 9);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox1.Size = new System.Drawing.Size(827, 470);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            // 
            // btnDeleteTemplate
            // 
            this.btnDeleteTemplate.FlatAppearance.BorderColor = System.Drawing.Color.Crimson;
            this.btnDeleteTemplate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteTemplate.Image = global::dalbeLix.Properties.Resources.trashx16;
            this.btnDeleteTemplate.Location = new System.Drawing.Point(31, 415);
            this.btnDeleteTemplate.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnDeleteTemplate.Name = "btnDeleteTemplate";
            this.btnDeleteTemplate.Size = new System.Drawing.Size(144, 32);
            this.btnDeleteTemplate.TabIndex = 9;
            this.btnDeleteTemplate.Text = "   Xóa mẫu";
            this.btnDeleteTemplate.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDeleteTemplate.UseVisualStyleBackColor = true;
            this.btnDeleteTemplate.Click += new System.EventHandler(this.btnDeleteTemplate_Click);
            // 
            // btnCloseTemplate
            // 
            this.btnCloseTemplate.FlatAppearance.BorderColor = System.Drawing.Color.Goldenrod;
            this.btnCloseTemplate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCloseTemplate.Image = global::dalbeLix.Properties.Resources.cancelx16;
            this.btnCloseTemplate.Location = new System.Drawing.Point(653, 415);
            this.btnCloseTemplate.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnCloseTemplate.Name = "btnCloseTemplate";
            this.btnCloseTemplate.Size = new System.Drawing.Size(144, 32);
            this.btnCloseTemplate.TabIndex = 6;
            this.btnCloseTemplate.Text = "   Đóng";
            this.btnCloseTemplate.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCloseTemplate.UseVisualStyleBackColor = true;
            this.btnCloseTemplate.Click += new System.EventHandler(this.btnCloseTemplate_Click);
            // 
            // btnSaveTemplate
            // 
            this.btnSaveTemplate.FlatAppearance.BorderColor = System.Drawing.Color.LimeGreen;
            this.btnSaveTemplate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveTemplate.Image = global::dalbeLix.Properties.Resources.floppyx16;
            this.btnSaveTemplate.Location = new System.Drawing.Point(492, 415);
            this.btnSaveTemplate.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnSaveTemplate.Name = "btnSaveTemplate";
            this.btnSaveTemplate.Size = new System.Drawing.Size(144, 32);
            this.btnSaveTemplate.TabIndex = 5;
            this.btnSaveTemplate.Text = "   Lưu";
            this.btnSaveTemplate.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveTemplate.UseVisualStyleBackColor = true;
            this.btnSaveTemplate.Click += new System.EventHandler(this.btnSaveTemplate_Click);
            // 
            // cbxTemplate
            // 
            this.cbxTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxTemplate.FormattingEnabled = true;
            this.cbxTemplate.Location = new System.Drawing.Point(140, 27);
            this.cbxTemplate.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.cbxTemplate.Name = "cbxTemplate";
            this.cbxTemplate.Size = new System.Drawing.Size(453, 24);
            this.cbxTemplate.TabIndex = 2;
            this.cbxTemplate.SelectedIndexChanged += new System.EventHandler(this.cbxTemplate_SelectedIndexChanged);
            // 
            // metroTab_TempalteConfig
            // 
            this.metroTab_TempalteConfig.Controls.Add(this.groupBox1);
            this.metroTab_TempalteConfig.HorizontalScrollbarBarColor = true;
            this.metroTab_TempalteConfig.HorizontalScrollbarHighlightOnWheel = false;
            this.metroTab_TempalteConfig.HorizontalScrollbarSize = 12;
            this.metroTab_TempalteConfig.Location = new System.Drawing.Point(4, 38);
            this.metroTab_TempalteConfig.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.metroTab_TempalteConfig.Name = "metroTab_TempalteConfig";
            this.metroTab_TempalteConfig.Size = new System.Drawing.Size(837, 488);
            this.metroTab_TempalteConfig.TabIndex = 0;
            this.metroTab_TempalteConfig.Text = "Mẫu chữ ký PDF ";
            this.metroTab_TempalteConfig.VerticalScrollbarBarColor = true;
            this.metroTab_TempalteConfig.VerticalScrollbarHighlightOnWheel = false;
            this.metroTab_TempalteConfig.VerticalScrollbarSize = 13;
            // 
            // mTabConfig
            // 
            this.mTabConfig.Controls.Add(this.metroTab_TempalteConfig);
            this.mTabConfig.Controls.Add(this.metroTab_TrustCenter);
            this.mTabConfig.Controls.Add(this.metroTab_TSAConfig);
            this.mTabConfig.Controls.Add(this.metroTab_UpdateConfig);
            this.mTabConfig.Dock = System.Windows.Forms.DockStyle.Top;
            this.mTabConfig.Location = new System.Drawing.Point(27, 74);
            this.mTabConfig.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.mTabConfig.Name = "mTabConfig";
            this.mTabConfig.SelectedIndex = 2;
            this.mTabConfig.Size = new System.Drawing.Size(845, 530);
            this.mTabConfig.Style = MetroFramework.MetroColorStyle.Teal;
            this.mTabConfig.TabIndex = 1;
            this.mTabConfig.UseSelectable = true;
            // 
            // metroTab_TrustCenter
            // 
            this.metroTab_TrustCenter.Controls.Add(this.metroGrid_ListRootCA);
            this.metroTab_TrustCenter.HorizontalScrollbarBarColor = true;
            this.metroTab_TrustCenter.HorizontalScrollbarHighlightOnWheel = false;
            this.metroTab_TrustCenter.HorizontalScrollbarSize = 12;
            this.metroTab_TrustCenter.Location = new System.Drawing.Point(4, 38);
            this.metroTab_TrustCenter.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.metroTab_TrustCenter.Name = "metroTab_TrustCenter";
            this.metroTab_TrustCenter.Size = new System.Drawing.Size(837, 488);
            this.metroTab_TrustCenter.TabIndex = 3;
            this.metroTab_TrustCenter.Text = "   Chứng chỉ tin cậy";
            this.metroTab_TrustCenter.VerticalScrollbarBarColor = true;
            this.metroTab_TrustCenter.VerticalScrollbarHighlightOnWheel = false;
            this.metroTab_TrustCenter.VerticalScrollbarSize = 13;
            // 
            // metroGrid_ListRootCA
            // 
            this.metroGrid_ListRootCA.AllowUserToAddRows = false;
            this.metroGrid_ListRootCA.AllowUserToDeleteRows = false;
            this.metroGrid_ListRootCA.AllowUserToResizeRows = false;
            this.metroGrid_ListRootCA.AutoGenerateColumns = false;
            this.metroGrid_ListRootCA.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.metroGrid_ListRootCA.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.metroGrid_ListRootCA.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.metroGrid_ListRootCA.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(219)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(198)))), ((int)(((byte)(247)))));
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(17)))), ((int)(((byte)(17)))));
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.metroGrid_ListRootCA.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.metroGrid_ListRootCA.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.metroGrid_ListRootCA.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.sTTDataGridViewTextBoxColumn,
            this.issuedToDataGridViewTextBoxColumn,
            this.issuedByDataGridViewTextBoxColumn,
            this.expirationDateDataGridViewTextBoxColumn,
            this.actionDataGridViewTextBoxColumn});
            this.metroGrid_ListRootCA.DataSource = this.nObjRootCAListBindingSource;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(136)))), ((int)(((byte)(136)))));
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(198)))), ((int)(((byte)(247)))));
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(17)))), ((int)(((byte)(17)))));
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.metroGrid_ListRootCA.DefaultCellStyle = dataGridViewCellStyle2;
            this.metroGrid_ListRootCA.EnableHeadersVisualStyles = false;
            this.metroGrid_ListRootCA.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroGrid_ListRootCA.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.metroGrid_ListRootCA.Location = new System.Drawing.Point(3, 16);
            this.metroGrid_ListRootCA.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.metroGrid_ListRootCA.MultiSelect = false;
            this.metroGrid_ListRootCA.Name = "metroGrid_ListRootCA";
            this.metroGrid_ListRootCA.ReadOnly = true;
            this.metroGrid_ListRootCA.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.metroGrid_ListRootCA.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(219)))));
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(198)))), ((int)(((byte)(247)))));
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(17)))), ((int)(((byte)(17)))));
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.metroGrid_ListRootCA.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.metroGrid_ListRootCA.RowHeadersVisible = false;
            this.metroGrid_ListRootCA.RowHeadersWidth = 51;
            this.metroGrid_ListRootCA.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.metroGrid_ListRootCA.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.metroGrid_ListRootCA.Size = new System.Drawing.Size(837, 217);
            this.metroGrid_ListRootCA.Style = MetroFramework.MetroColorStyle.Blue;
            this.metroGrid_ListRootCA.TabIndex = 2;
            this.metroGrid_ListRootCA.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.metroGrid_ListRootCA_CellContentClick);
            // 
            // sTTDataGridViewTextBoxColumn
            // 
            this.sTTDataGridViewTextBoxColumn.DataPropertyName = "STT";
            this.sTTDataGridViewTextBoxColumn.HeaderText = "STT";
            this.sTTDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.sTTDataGridViewTextBoxColumn.Name = "sTTDataGridViewTextBoxColumn";
            this.sTTDataGridViewTextBoxColumn.ReadOnly = true;
            this.sTTDataGridViewTextBoxColumn.Width = 30;
            // 
            // issuedToDataGridViewTextBoxColumn
            // 
            this.issuedToDataGridViewTextBoxColumn.DataPropertyName = "Issued_To";
            this.issuedToDataGridViewTextBoxColumn.HeaderText = "Tổ chức/ Đơn vị";
            this.issuedToDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.issuedToDataGridViewTextBoxColumn.Name = "issuedToDataGridViewTextBoxColumn";
            this.issuedToDataGridViewTextBoxColumn.ReadOnly = true;
            this.issuedToDataGridViewTextBoxColumn.Width = 200;
            // 
            // issuedByDataGridViewTextBoxColumn
            // 
            this.issuedByDataGridViewTextBoxColumn.DataPropertyName = "Issued_By";
            this.issuedByDataGridViewTextBoxColumn.HeaderText = "Được cấp bởi";
            this.issuedByDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.issuedByDataGridViewTextBoxColumn.Name = "issuedByDataGridViewTextBoxColumn";
            this.issuedByDataGridViewTextBoxColumn.ReadOnly = true;
            this.issuedByDataGridViewTextBoxColumn.Width = 200;
            // 
            // expirationDateDataGridViewTextBoxColumn
            // 
            this.expirationDateDataGridViewTextBoxColumn.DataPropertyName = "Expiration_Date";
            this.expirationDateDataGridViewTextBoxColumn.HeaderText = "Ngày hết hạn";
            this.expirationDateDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.expirationDateDataGridViewTextBoxColumn.Name = "expirationDateDataGridViewTextBoxColumn";
            this.expirationDateDataGridViewTextBoxColumn.ReadOnly = true;
            this.expirationDateDataGridViewTextBoxColumn.Width = 125;
            // 
            // actionDataGridViewTextBoxColumn
            // 
            this.actionDataGridViewTextBoxColumn.DataPropertyName = "Action";
            this.actionDataGridViewTextBoxColumn.HeaderText = "Hành động";
            this.actionDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.actionDataGridViewTextBoxColumn.Name = "actionDataGridViewTextBoxColumn";
            this.actionDataGridViewTextBoxColumn.ReadOnly = true;
            this.actionDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.actionDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.actionDataGridViewTextBoxColumn.Width = 90;
            // 
            // nObjRootCAListBindingSource
            // 
            this.nObjRootCAListBindingSource.DataSource = typeof(dalbeLix.Helpers.nObj_RootCAList);
            // 
            // frm_Config
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(899, 626);
            this.Controls.Add(this.mTabConfig);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_Config";
            this.Padding = new System.Windows.Forms.Padding(27, 74, 27, 25);
            this.Resizable = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Style = MetroFramework.MetroColorStyle.Teal;
            this.Text = "Cấu hình";
            this.Load += new System.EventHandler(this.frm_Config_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.metroTab_TSAConfig.ResumeLayout(false);
            this.metroTab_UpdateConfig.ResumeLayout(false);
            this.metroTab_UpdateConfig.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLogoTemplate)).EndInit();
            this.groupBoxDisplaySignature.ResumeLayout(false);
            this.groupBoxDisplaySignature.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.metroTab_TempalteConfig.ResumeLayout(false);
            this.mTabConfig.ResumeLayout(false);
            this.metroTab_TrustCenter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.metroGrid_ListRootCA)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nObjRootCAListBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnClose_Timestamp;
        private System.Windows.Forms.Button btnSaveTimestamp;
        private System.Windows.Forms.TextBox txtUrlTimestamp;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox checkUseTimestamp;
        private MetroFramework.Controls.MetroTabPage metroTab_TSAConfig;
        private System.Windows.Forms.CheckBox checkNhan;
        private System.Windows.Forms.CheckBox checkThoiGianKy;
        private System.Windows.Forms.CheckBox checkChucVu;
        private MetroFramework.Controls.MetroTabPage metroTab_UpdateConfig;
        private System.Windows.Forms.Label lbl_DateUpdate;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lbl_VersionUpdate;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox checkAutoUpdate;
        private System.Windows.Forms.Button btnCloseUpdate;
        private System.Windows.Forms.Button btnSaveUpdate;
        private System.Windows.Forms.CheckBox checkDonVi;
        private System.Windows.Forms.CheckBox checkDefaultTemplate;
        private System.Windows.Forms.CheckBox checkCoQuan;
        private System.Windows.Forms.CheckBox checkEmail;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblThongTin;
        private System.Windows.Forms.PictureBox picLogoTemplate;
        private System.Windows.Forms.RadioButton rdioText;
        private System.Windows.Forms.RadioButton rdioImage;
        private System.Windows.Forms.RadioButton rdioImageAndText;
        private System.Windows.Forms.CheckBox checkCKToChuc;
        private System.Windows.Forms.Button btnDeleteTemplate;
        private System.Windows.Forms.TextBox txtNameTemplate;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnCloseTemplate;
        private System.Windows.Forms.Button btnSaveTemplate;
        private System.Windows.Forms.GroupBox groupBoxDisplaySignature;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox cbxTemplate;
        private MetroFramework.Controls.MetroTabPage metroTab_TempalteConfig;
        private MetroFramework.Controls.MetroTabControl mTabConfig;
        private MetroFramework.Controls.MetroTabPage metroTab_TrustCenter;
        private MetroFramework.Controls.MetroGrid metroGrid_ListRootCA;
        private System.Windows.Forms.BindingSource nObjRootCAListBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn sTTDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn issuedToDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn issuedByDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn expirationDateDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewLinkColumn actionDataGridViewTextBoxColumn;
    }
}

namespace HTKK
{
    partial class frmWinToKhai
    {
        private System.Windows.Forms.CheckBox ck_MCT_ToKhaiDieuChinh;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The declaration window: search bar on top, the grid, the row/table key hints, the
        /// child panel for the forms opened inside it and the button bar.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.winFpSpread = new FarPoint.Win.Spread.FpSpread();
            this.winFpSpread_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.pnWinSpread = new System.Windows.Forms.Panel();
            this.pnTimKiem = new System.Windows.Forms.Panel();
            this.btnTimKiem = new System.Windows.Forms.Button();
            this.txtTimKiem = new System.Windows.Forms.TextBox();
            this.cbbTimKiem = new System.Windows.Forms.ComboBox();
            this.ck_MCT_ToKhaiDieuChinh = new System.Windows.Forms.CheckBox();
            this.panelCQT = new System.Windows.Forms.Panel();
            this.lbCQTCapCuc = new System.Windows.Forms.Label();
            this.cbbCQTCuc = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbbCQTChiCuc = new System.Windows.Forms.ComboBox();
            this.pnButon = new System.Windows.Forms.Panel();
            this.pnInsert = new System.Windows.Forms.Panel();
            this.pnF5 = new System.Windows.Forms.Panel();
            this.lblThemDong = new System.Windows.Forms.Label();
            this.lblXoaDong = new System.Windows.Forms.Label();
            this.pnF7 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblInfo = new System.Windows.Forms.Label();
            this.panelChild = new System.Windows.Forms.Panel();
            this.btnThemPhuLuc = new System.Windows.Forms.Button();
            this.btnTaiBangKe = new System.Windows.Forms.Button();
            this.btnTongHopKHBS = new System.Windows.Forms.Button();
            this.btnCustom = new System.Windows.Forms.Button();
            this.cmdKiemTra = new System.Windows.Forms.Button();
            this.cmdSave = new System.Windows.Forms.Button();
            this.cmdLoadToKhai = new System.Windows.Forms.Button();
            this.cmdImportXML = new System.Windows.Forms.Button();
            this.cmdPrint = new System.Windows.Forms.Button();
            this.cmdExport = new System.Windows.Forms.Button();
            this.cmdClear = new System.Windows.Forms.Button();
            this.cmdDelete = new System.Windows.Forms.Button();
            this.cmdExit = new System.Windows.Forms.Button();
            this.pnWinSpread.SuspendLayout();
            this.pnTimKiem.SuspendLayout();
            this.panelCQT.SuspendLayout();
            this.pnButon.SuspendLayout();
            this.pnInsert.SuspendLayout();
            this.pnF5.SuspendLayout();
            this.pnF7.SuspendLayout();
            this.SuspendLayout();
            //
            // winFpSpread
            //
            this.winFpSpread.Name = "winFpSpread";
            this.winFpSpread.Dock = System.Windows.Forms.DockStyle.Fill;
            this.winFpSpread.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this.winFpSpread_Sheet1 });
            this.winFpSpread.TabIndex = 0;
            this.winFpSpread.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.winFpSpread_CellChange);
            this.winFpSpread.EditChange += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.winFpSpread_editchange);
            this.winFpSpread.ButtonClicked += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.winFpSpread_ButtonClicked);
            this.winFpSpread.ComboSelChange += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.winFpSpread_ComboSelChange);
            this.winFpSpread.ComboCloseUp += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.winFpSpread_ComboCloseUp);
            this.winFpSpread.ComboDropDown += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.winFpSpread_ComboCloseDown);
            this.winFpSpread.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.winFpSpread_CellClick);
            this.winFpSpread.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.winFpSpread_LeaveCell);
            this.winFpSpread.SheetTabClick += new FarPoint.Win.Spread.SheetTabClickEventHandler(this.winFpSpread_SheetTabClick);
            this.winFpSpread.EditModeOn += new System.EventHandler(this.winFpSpread_EditModeOn);
            this.winFpSpread.EditModeOff += new System.EventHandler(this.winFpSpread_EditModeOff);
            this.winFpSpread.EditModeStarting += new FarPoint.Win.Spread.EditModeStartingEventHandler(this.fpSpread1_EditModeStarting);
            this.winFpSpread.ScrollTipFetch += new FarPoint.Win.Spread.ScrollTipFetchEventHandler(this.fpSpread1_ScrollTipFetch);
            this.winFpSpread.DialogKey += new FarPoint.Win.Spread.DialogKeyEventHandler(this.winFpSpread_DialogKey);
            this.winFpSpread.TopChange += new FarPoint.Win.Spread.TopChangeEventHandler(this.winFpSpread_TopChange);
            this.winFpSpread.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.winFpSpread_KeyPress);
            this.winFpSpread.MouseHover += new System.EventHandler(this.winFpSpread_MouseHover);
            this.winFpSpread.MouseMove += new System.Windows.Forms.MouseEventHandler(this.winFpSpread_MouseMove);
            //
            // winFpSpread_Sheet1
            //
            this.winFpSpread_Sheet1.SheetName = "Sheet1";
            //
            // pnWinSpread
            //
            this.pnWinSpread.Name = "pnWinSpread";
            this.pnWinSpread.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnWinSpread.Controls.Add(this.winFpSpread);
            this.pnWinSpread.TabIndex = 0;
            //
            // pnTimKiem
            //
            this.pnTimKiem.Name = "pnTimKiem";
            this.pnTimKiem.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnTimKiem.Height = 32;
            this.pnTimKiem.Visible = false;
            this.pnTimKiem.Controls.Add(this.cbbTimKiem);
            this.pnTimKiem.Controls.Add(this.txtTimKiem);
            this.pnTimKiem.Controls.Add(this.btnTimKiem);
            this.pnTimKiem.Controls.Add(this.ck_MCT_ToKhaiDieuChinh);
            this.cbbTimKiem.Name = "cbbTimKiem";
            this.cbbTimKiem.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbTimKiem.Location = new System.Drawing.Point(6, 5);
            this.cbbTimKiem.Size = new System.Drawing.Size(220, 21);
            this.cbbTimKiem.SelectedValueChanged += new System.EventHandler(this.cbbTimKiem_SelectedValueChanged);
            this.txtTimKiem.Name = "txtTimKiem";
            this.txtTimKiem.Location = new System.Drawing.Point(232, 5);
            this.txtTimKiem.Size = new System.Drawing.Size(260, 20);
            this.btnTimKiem.Name = "btnTimKiem";
            this.btnTimKiem.Text = "Tìm kiếm";
            this.btnTimKiem.Location = new System.Drawing.Point(498, 3);
            this.btnTimKiem.Size = new System.Drawing.Size(90, 25);
            this.btnTimKiem.Click += new System.EventHandler(this.btnTimKiem_Click);
            this.ck_MCT_ToKhaiDieuChinh.Name = "ck_MCT_ToKhaiDieuChinh";
            this.ck_MCT_ToKhaiDieuChinh.Text = "Tờ khai điều chỉnh";
            this.ck_MCT_ToKhaiDieuChinh.Location = new System.Drawing.Point(600, 6);
            this.ck_MCT_ToKhaiDieuChinh.Size = new System.Drawing.Size(160, 20);
            this.ck_MCT_ToKhaiDieuChinh.Visible = false;
            //
            // panelCQT
            //
            this.panelCQT.Name = "panelCQT";
            this.panelCQT.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelCQT.Height = 32;
            this.panelCQT.Visible = false;
            this.panelCQT.Controls.Add(this.lbCQTCapCuc);
            this.panelCQT.Controls.Add(this.cbbCQTCuc);
            this.panelCQT.Controls.Add(this.label3);
            this.panelCQT.Controls.Add(this.cbbCQTChiCuc);
            this.lbCQTCapCuc.Name = "lbCQTCapCuc";
            this.lbCQTCapCuc.Text = "CQT cấp Cục";
            this.lbCQTCapCuc.Location = new System.Drawing.Point(6, 8);
            this.lbCQTCapCuc.Size = new System.Drawing.Size(90, 18);
            this.cbbCQTCuc.Name = "cbbCQTCuc";
            this.cbbCQTCuc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbCQTCuc.Location = new System.Drawing.Point(100, 5);
            this.cbbCQTCuc.Size = new System.Drawing.Size(250, 21);
            this.cbbCQTCuc.SelectedValueChanged += new System.EventHandler(this.cbbCQTCuc_SelectedValueChanged);
            this.label3.Name = "label3";
            this.label3.Text = "CQT quản lý";
            this.label3.Location = new System.Drawing.Point(360, 8);
            this.label3.Size = new System.Drawing.Size(90, 18);
            this.cbbCQTChiCuc.Name = "cbbCQTChiCuc";
            this.cbbCQTChiCuc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbCQTChiCuc.Location = new System.Drawing.Point(454, 5);
            this.cbbCQTChiCuc.Size = new System.Drawing.Size(250, 21);
            //
            // pnInsert: the key hints F5/F6 (rows) and F7/F8 (tables)
            //
            this.pnInsert.Name = "pnInsert";
            this.pnInsert.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnInsert.Height = 24;
            this.pnInsert.Controls.Add(this.lblInfo);
            this.pnInsert.Controls.Add(this.pnF7);
            this.pnInsert.Controls.Add(this.pnF5);
            this.pnF5.Name = "pnF5";
            this.pnF5.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnF5.Width = 260;
            this.pnF5.Visible = false;
            this.pnF5.Controls.Add(this.lblXoaDong);
            this.pnF5.Controls.Add(this.lblThemDong);
            this.lblThemDong.Name = "lblThemDong";
            this.lblThemDong.Text = "F5: Thêm dòng";
            this.lblThemDong.Location = new System.Drawing.Point(4, 4);
            this.lblThemDong.Size = new System.Drawing.Size(120, 16);
            this.lblXoaDong.Name = "lblXoaDong";
            this.lblXoaDong.Text = "F6: Xóa dòng";
            this.lblXoaDong.Location = new System.Drawing.Point(130, 4);
            this.lblXoaDong.Size = new System.Drawing.Size(120, 16);
            this.pnF7.Name = "pnF7";
            this.pnF7.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnF7.Width = 260;
            this.pnF7.Visible = false;
            this.pnF7.Controls.Add(this.label2);
            this.pnF7.Controls.Add(this.label1);
            this.label1.Name = "label1";
            this.label1.Text = "F7: Thêm bảng";
            this.label1.Location = new System.Drawing.Point(4, 4);
            this.label1.Size = new System.Drawing.Size(120, 16);
            this.label2.Name = "label2";
            this.label2.Text = "F8: Xóa bảng";
            this.label2.Location = new System.Drawing.Point(130, 4);
            this.label2.Size = new System.Drawing.Size(120, 16);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // panelChild: forms opened inside the window (appendices, export, import)
            //
            this.panelChild.Name = "panelChild";
            this.panelChild.Location = new System.Drawing.Point(0, 0);
            this.panelChild.Size = new System.Drawing.Size(1, 1);
            this.panelChild.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelChild.Visible = false;
            //
            // pnButon
            //
            this.pnButon.Name = "pnButon";
            this.pnButon.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnButon.Height = 36;
            this.btnThemPhuLuc.Name = "btnThemPhuLuc";
            this.btnThemPhuLuc.Text = "Thêm phụ lục";
            this.btnThemPhuLuc.Location = new System.Drawing.Point(4, 5);
            this.btnThemPhuLuc.Size = new System.Drawing.Size(96, 26);
            this.btnThemPhuLuc.Click += new System.EventHandler(this.btnThemPhuLuc_Click);
            this.pnButon.Controls.Add(this.btnThemPhuLuc);
            this.btnTaiBangKe.Name = "btnTaiBangKe";
            this.btnTaiBangKe.Text = "Tải bảng kê";
            this.btnTaiBangKe.Location = new System.Drawing.Point(104, 5);
            this.btnTaiBangKe.Size = new System.Drawing.Size(96, 26);
            this.btnTaiBangKe.Click += new System.EventHandler(this.btnTaiBangKe_Click);
            this.pnButon.Controls.Add(this.btnTaiBangKe);
            this.btnTongHopKHBS.Name = "btnTongHopKHBS";
            this.btnTongHopKHBS.Text = "Tổng hợp KHBS";
            this.btnTongHopKHBS.Location = new System.Drawing.Point(204, 5);
            this.btnTongHopKHBS.Size = new System.Drawing.Size(96, 26);
            this.btnTongHopKHBS.Click += new System.EventHandler(this.btnTongHopKHBS_Click);
            this.pnButon.Controls.Add(this.btnTongHopKHBS);
            this.btnTongHopKHBS.Visible = false;
            this.btnCustom.Name = "btnCustom";
            this.btnCustom.Text = "Kỳ năm";
            this.btnCustom.Location = new System.Drawing.Point(304, 5);
            this.btnCustom.Size = new System.Drawing.Size(96, 26);
            this.btnCustom.Click += new System.EventHandler(this.btn_custom_Click);
            this.pnButon.Controls.Add(this.btnCustom);
            this.btnCustom.Visible = false;
            this.cmdKiemTra.Name = "cmdKiemTra";
            this.cmdKiemTra.Text = "Kiểm tra";
            this.cmdKiemTra.Location = new System.Drawing.Point(404, 5);
            this.cmdKiemTra.Size = new System.Drawing.Size(96, 26);
            this.cmdKiemTra.Click += new System.EventHandler(this.cmdKiemTra_Click);
            this.pnButon.Controls.Add(this.cmdKiemTra);
            this.cmdSave.Name = "cmdSave";
            this.cmdSave.Text = "Ghi";
            this.cmdSave.Location = new System.Drawing.Point(504, 5);
            this.cmdSave.Size = new System.Drawing.Size(96, 26);
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.pnButon.Controls.Add(this.cmdSave);
            this.cmdLoadToKhai.Name = "cmdLoadToKhai";
            this.cmdLoadToKhai.Text = "Tải tờ khai";
            this.cmdLoadToKhai.Location = new System.Drawing.Point(604, 5);
            this.cmdLoadToKhai.Size = new System.Drawing.Size(96, 26);
            this.cmdLoadToKhai.Click += new System.EventHandler(this.cmdLoadToKhai_Click);
            this.pnButon.Controls.Add(this.cmdLoadToKhai);
            this.cmdImportXML.Name = "cmdImportXML";
            this.cmdImportXML.Text = "Nhập từ XML";
            this.cmdImportXML.Location = new System.Drawing.Point(704, 5);
            this.cmdImportXML.Size = new System.Drawing.Size(96, 26);
            this.cmdImportXML.Click += new System.EventHandler(this.cmdImportXML_Click);
            this.pnButon.Controls.Add(this.cmdImportXML);
            this.cmdPrint.Name = "cmdPrint";
            this.cmdPrint.Text = "In";
            this.cmdPrint.Location = new System.Drawing.Point(804, 5);
            this.cmdPrint.Size = new System.Drawing.Size(96, 26);
            this.cmdPrint.Click += new System.EventHandler(this.cmdPrint_Click);
            this.pnButon.Controls.Add(this.cmdPrint);
            this.cmdExport.Name = "cmdExport";
            this.cmdExport.Text = "Kết xuất";
            this.cmdExport.Location = new System.Drawing.Point(904, 5);
            this.cmdExport.Size = new System.Drawing.Size(96, 26);
            this.cmdExport.Click += new System.EventHandler(this.cmdExport_Click);
            this.pnButon.Controls.Add(this.cmdExport);
            this.cmdClear.Name = "cmdClear";
            this.cmdClear.Text = "Nhập lại";
            this.cmdClear.Location = new System.Drawing.Point(1004, 5);
            this.cmdClear.Size = new System.Drawing.Size(96, 26);
            this.cmdClear.Click += new System.EventHandler(this.cmdClear_Click);
            this.pnButon.Controls.Add(this.cmdClear);
            this.cmdDelete.Name = "cmdDelete";
            this.cmdDelete.Text = "Xóa";
            this.cmdDelete.Location = new System.Drawing.Point(1104, 5);
            this.cmdDelete.Size = new System.Drawing.Size(96, 26);
            this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
            this.pnButon.Controls.Add(this.cmdDelete);
            this.cmdExit.Name = "cmdExit";
            this.cmdExit.Text = "Đóng";
            this.cmdExit.Location = new System.Drawing.Point(1204, 5);
            this.cmdExit.Size = new System.Drawing.Size(96, 26);
            this.cmdExit.Click += new System.EventHandler(this.cmdExit_Click);
            this.pnButon.Controls.Add(this.cmdExit);
            //
            // frmWinToKhai
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1100, 700);
            this.Controls.Add(this.panelChild);
            this.Controls.Add(this.pnWinSpread);
            this.Controls.Add(this.panelCQT);
            this.Controls.Add(this.pnTimKiem);
            this.Controls.Add(this.pnInsert);
            this.Controls.Add(this.pnButon);
            this.KeyPreview = true;
            this.Name = "frmWinToKhai";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Text = "Hỗ trợ kê khai thuế";
            this.Load += new System.EventHandler(this.frmToKhai_Load);
            this.Resize += new System.EventHandler(this.frmWinToKhai_Resize);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmWinToKhai_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmWinToKhai_FormClosed);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmWinToKhai_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmWinToKhai_KeyPress);
            this.pnF7.ResumeLayout(false);
            this.pnF5.ResumeLayout(false);
            this.pnInsert.ResumeLayout(false);
            this.pnButon.ResumeLayout(false);
            this.panelCQT.ResumeLayout(false);
            this.pnTimKiem.ResumeLayout(false);
            this.pnTimKiem.PerformLayout();
            this.pnWinSpread.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
